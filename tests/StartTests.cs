/*
 * Boots once on the shipped config and checks the start path end to end: the three boot outcome
 * scripts run, campaign and basket sync reach the backend, and the sound-cue and unlocked-asset
 * native calls are made without a logged exception.
 */
using TaldeVex.Core.Controller;
using Xunit;

[Collection("App")]
public class StartTests
{
	[Fact]
	public void BootReachesTheBackendThroughTheStartPath()
	{
		App.Boot();
		App.Until(() => App.Ran("ActivationFail") && App.Ran("CampaignDefault") && App.Ran("BasketDefault"), "the boot scripts' outcomes");
		App.Until(() => App.Requested("campaign/getCampaignsUpdate/") && App.Requested("basket/sync"), "campaign and basket sync");

		Assert.Equal("http://", ControllerRepository.GetConfigControllerInstance().GetConfigValueText("DataController.ConnectionProtocol"));
		Assert.Contains("startIntrasonics IntrasonicsListener", App.NativeCalls);
		Assert.Contains("getUnlockedAssets", App.NativeCalls);
		Assert.True(App.Requested("gameclient/getApplicationId.html"));
		Assert.Empty(App.Exceptions());
	}
}
