/*
 * Holds static ad settings shared across scenes: placeholder ad unit IDs, a mediation flag, a
 * counter and an ad timer, which PELSAREXGlobal overwrites from downloaded JSON.
 */
using UnityEngine;

public class GlobalVariable {

	public static string banneradmob = "YOUR_ADMOB_BANNER_UNIT_ID";
	public static string interadmob = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	public static string unityadsrewardvideo = "YOUR_UNITY_ADS_GAME_ID";
	public static bool mediationadmob = false;
	public static string mediationinteradmob = "YOUR_ADMOB_MEDIATION_INTERSTITIAL_UNIT_ID";
	public static string mediationrewardedvideoadmob = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	public static int numbercalladsunity = 0;
	public static float timerad = 30f;
}
