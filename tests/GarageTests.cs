using UnityEngine;
using Xunit;

public class GarageTests
{
	[Fact]
	public void FirstLaunchGivesStartingCashTracksAndTheGarageCar()
	{
		Play.Fresh();
		string screen = Play.Type("show");

		Assert.Contains("scene: menu", screen);
		Assert.Contains("cash: 1000 CR", screen);
		Assert.Contains("gold: 0 GLD", screen);
		Assert.Contains("car_name: Coupe", screen);
		Assert.Contains("prompt: ENTER YOUR NAME", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("Track0"));
		Assert.Equal(1, PlayerPrefs.GetInt("Track1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Track2"));
		Assert.Equal("Coupe(Clone)", Play.Find<MenuNew>().car.name);
		Assert.Null(Engine.lastException);
	}
}
