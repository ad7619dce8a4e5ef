using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Google Play Games sign-in and achievement reporting through Unity's Social API.
/// </summary>
public class SystemAchievements : MonoBehaviour
{
	
	//variables
	public static SystemAchievements instance = null; //makes the script a singleton instance
    private bool buttonwait; //variable that makes the open ui button functional only once, used for another function

    private void Awake()
    {
		instance = this;
    }

    /// <summary>
    /// Waits 1 s before activating Play Games, so Social calls go to it, and 3 s more before
    /// checking sign-in. Sign-in is started automatically only here.
    /// </summary>
    IEnumerator Start() //on start of the game
	{
		yield return new WaitForSeconds(1f);
		PlayGamesPlatform.Activate(); //activate google play games services
		yield return new WaitForSeconds(3f);
		//check if user is already authenticated
		//if not call the login function
		if (!Social.localUser.authenticated)
		{
			login();
		}
	}	
	
	public void login(bool _showUI = false)
	{
		// Authentication completes asynchronously. The descriptions and achievements loaded on
		// success are only logged.
		Social.localUser.Authenticate(success => {
			if (success)//if successful, load the achievements
			{
				Debug.Log("Authentication successful");
				if (_showUI) //the achievements button asked for the UI: it opens once the login has succeeded
				{
					Social.ShowAchievementsUI();
				}
				string userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
				Debug.Log(userInfo);
				Social.LoadAchievementDescriptions(descriptions => {
					// An empty result is logged as a failure.
					if (descriptions.Length > 0)//if there is any achievements
					{
						Debug.Log("Got " + descriptions.Length + " achievement descriptions");
						string text = "Achievement Descriptions:\n";
						foreach (IAchievementDescription description in descriptions) //for each achievement: print their title
						{
							text += "\t" + description.id + " " + description.title + " " + description.unachievedDescription + "\n";
						}
						Debug.Log(text);
					}
					else
					{
						Debug.Log("Failed to load achievement descriptions");
					}

				});
				Social.LoadAchievements(achievements => { //load all the achievements
					if (achievements.Length == 0)
					{
						Debug.Log("Error: no achievements found");
					}
					else
					{
						Debug.Log("Got " + achievements.Length + " achievements");
					}
				});
			}
			else
			{
				Debug.Log("Authentication failed"); //if not successful, report and do nothing
			}
		});
	}

	/// <summary>
	/// Keeps buttonwait set for 2 s after each accepted press.
	/// </summary>
	IEnumerator ButtonWaiter() //button wait protector for the button action: disables it, invokes, and then a bit later enables it
    {
		buttonwait = true;
		yield return new WaitForSeconds(2f);
		buttonwait = false;
    }


	/// <summary>
	/// The achievements UI opens at most once per 2 s; extra presses in that window are ignored.
	/// </summary>
	public void OpenAchievemenUI() //on the achievements button on the main screen
    {
		if (buttonwait == false) //if the protector is true, dont invoke the function
        {
			StartCoroutine(ButtonWaiter()); //activates the protector
			if (!Social.localUser.authenticated) //if the user is not Authenticated, try to login, and on success invoke the presentation function
			{
				login(true);
			}
			else
			{
				Social.ShowAchievementsUI();
			}
		}
    }

	public void ReportAchievement(string id) //for reporting an achievement: is invoked by other scripts
    {
		// A progress of 100 reports the achievement as fully completed. The result is only logged.
		Social.ReportProgress(id, 100, result => { //send the achievement to google play
			if (result)
			{
				Debug.Log("Reported achievement");
			}
			else
			{
				Debug.Log("Failed to report achievement");
			}
		});
	}
	
	/// <summary>
	/// Numbers 0 to 27 each map to their own ID; any other number reports nothing.
	/// </summary>
	public void CheckCrownAchievement(int number) //checks if the player has the crown in the list and triggers the achievement based on that
	{
        if(number == 0)
        {
			ReportAchievement("YOUR_ACHIEVEMENT_ID_00");
		}
        if (number == 1)
        {
			ReportAchievement("YOUR_ACHIEVEMENT_ID_01");
		}
        if (number == 2)
        {
			ReportAchievement("YOUR_ACHIEVEMENT_ID_02");
		}
        if (number == 3)
        {
			ReportAchievement("YOUR_ACHIEVEMENT_ID_03");
		}
        if (number == 4)
        {
			ReportAchievement("YOUR_ACHIEVEMENT_ID_04");
		}
		if (number == 5)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_05");
		}
		if (number == 6)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_06");
		}
		if (number == 7)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_07");
		}
		if (number == 8)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_08");
		}
		if (number == 9)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_09");
		}
		if (number == 10)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_10");
		}
		if (number == 11)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_11");
		}
		if (number == 12)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_12");
		}
		if (number == 13)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_13");
		}
		if (number == 14)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_14");
		}
		if (number == 15)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_15");
		}
		if (number == 16)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_16");
		}
		if (number == 17)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_17");
		}
		if (number == 18)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_18");
		}
		if (number == 19)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_19");
		}
		if (number == 20)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_20");
		}
		if (number == 21)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_21");
		}
		if (number == 22)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_22");
		}
		if (number == 23)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_23");
		}
		if (number == 24)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_24");
		}
		if (number == 25)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_25");
		}
		if (number == 26)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_26");
		}
		if (number == 27)
		{
			ReportAchievement("YOUR_ACHIEVEMENT_ID_27");
		}



	}

	public void ResetAchivements()
    {
		
    }
}
