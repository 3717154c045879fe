/*
 * Declares the ad settings that are configured remotely and starts downloading them from the
 * game's server. For each of the four state ids it declares two keys: a probability defaulting to
 * 0 and a minimum session count defaulting to 0. The accessors read these values back from the
 * downloaded settings.
 */
using UnityEngine;
using Common.Model;

namespace Gameplay
{
    public class StartWarsModel : MonoBehaviourSingleton<StartWarsModel>
    {
        public override void Init()
        {
            base.Init();

            modelDescription = new ModelDescription(version);
            foreach (string state in allowedStateIds)
            {
                // Keys take the form ad.<state>.probability, so the pause state uses
                // ad.pause.probability.
                modelDescription.AddDescription("ad." + state + ".probability", 0f);
                modelDescription.AddDescription("ad." + state + ".minsessions", 0);
            }
            // Init must run before either accessor, since both read from safeModel.
            safeModel = new SafeModel(StartWarsConnectionInfo.GAME_NAME, StartWarsConnectionInfo.GetHomeURL(), modelDescription, SafeModel.Mode.GET_CONTENT);
            safeModel.StartDownloadFromServer(this);
        }

        public float AdProbabilityForState(string stateId)
        {
            // An unknown id logs a warning and returns 0 without querying the settings.
            if (!StateIdExists(stateId))
            {
                Debug.LogWarning("No stateId: " + stateId);
                return 0f;
            }

            return safeModel.settings.GetFloat("ad." + stateId + ".probability");
        }

        public int AdMinSessionsForState(string stateId)
        {
            if (!StateIdExists(stateId))
            {
                Debug.LogWarning("No stateId: " + stateId);
                return 0;
            }

            return safeModel.settings.GetInt("ad." + stateId + ".minsessions");
        }

        private bool StateIdExists(string stateId)
        {
            foreach (string id in allowedStateIds)
            {
                if (stateId == id) return true;
            }
            return false;
        }

        private const int version = 1;
        private SafeModel safeModel;
        private ModelDescription modelDescription;
        private string[] allowedStateIds = new string[] { "title.screen", "pause", "game.over", "gameplay" };
    }
}
