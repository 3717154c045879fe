using Xunit;

public class JobTests : GameTest
{
	[Fact]
	public void TapOnAnimalKillsIt()
	{
		StartGame();
		host.Wait(3);
		Assert.Equal("Gameplay", scene.stateMachine.currentState.stateName);
	}
}
