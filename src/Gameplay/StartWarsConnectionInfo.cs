/*
 * Supplies the game's name and chooses the server home address: the development one in debug
 * builds, the production one otherwise.
 */
using UnityEngine;

namespace Gameplay
{
    public static class StartWarsConnectionInfo
    {
        public static string GAME_NAME = "start.wars";
        public static string GetHomeURL()
        {
            string DEVELOPMENT_URL = "http://game-dev.example/";
            string PRODUCTION_URL = "http://game-mobile.example/";

            if(Debug.isDebugBuild)
                return DEVELOPMENT_URL;

            return PRODUCTION_URL;
        }
    }
}
