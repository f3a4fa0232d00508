/*
 * Gives other code one shared place to read and replace the race HUD menus. Each static property
 * forwards to a field on the singleton instance and stores whatever it is given, so the instance
 * must exist before any property is used. The instance only holds these references; it does not
 * create or check the menus.
 */
using Galnovo;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDInGameHD : Singleton<HUDInGameHD>
{
	/// <summary>
	/// Static auto-property, so unlike the other properties its value is not kept on the instance.
	/// It starts as the solo race HUD page.
	/// </summary>
	public static PAGE HUDPage { get; set; } = PAGE.RACE_HUD_SOLO; 
	private HUDMenuHDContainer m_soloHUDContainer;
	private HUDMenuHDContainer m_duoHUDContainer;
	private HUDMenuHDContainer m_multiHUDContainer;
	private MenuHDTrackPresentation m_trackPresentation;
	private MenuHDResultsTimeTrial m_timeTrialResults;
	private MenuHDGrandPrixCongrats m_grandPrixCongrats;
	private HUDMenuHDContainer m_raceHUD;
	private MenuHDCommonRaceHUD m_commonHUD;
	private MenuHDPlayerRaceHUD m_playerHUD;
	/// <summary>
	/// Four fixed slots, reached only through PlayersHUD_split.
	/// </summary>
	private MenuHDPlayerRaceHUD[] m_playersHUD = new MenuHDPlayerRaceHUD[4];


	public static HUDMenuHDContainer SoloHUDContainer
	{
		get { return Instance.m_soloHUDContainer;	}
		set { Instance.m_soloHUDContainer = value;	}
	}
	public static HUDMenuHDContainer DuoHUDContainer
	{
		get { return Instance.m_duoHUDContainer;	}
		set { Instance.m_duoHUDContainer = value;	}
	}
	public static HUDMenuHDContainer MultiHUDContainer
	{
		get { return Instance.m_multiHUDContainer;	}
		set { Instance.m_multiHUDContainer = value;	}
	}
	public static MenuHDTrackPresentation TrackPresentation
	{
		get { return Instance.m_trackPresentation;	}
		set { Instance.m_trackPresentation = value;	}
	}
	public static MenuHDResultsTimeTrial TimeTrialResults
	{
		get { return Instance.m_timeTrialResults; }
		set { Instance.m_timeTrialResults = value; }
	}
	public static MenuHDGrandPrixCongrats GrandPrixCongrats
	{
		get { return Instance.m_grandPrixCongrats;	}
		set { Instance.m_grandPrixCongrats = value;	}
	}
	public static HUDMenuHDContainer RaceHUD
	{
		get { return Instance.m_raceHUD;	}
		set { Instance.m_raceHUD = value;	}
	}
	public static MenuHDCommonRaceHUD CommonHUD
	{
		get { return Instance.m_commonHUD;	}
		set { Instance.m_commonHUD = value;	}
	}
	public static MenuHDPlayerRaceHUD PlayerRaceHUD
	{
		get { return Instance.m_playerHUD;	}
		set { Instance.m_playerHUD = value;	}
	}
	/// <summary>
	/// Returns the array itself and has no setter, so callers fill or read its slots in place
	/// rather than swapping the array.
	/// </summary>
	public static MenuHDPlayerRaceHUD[] PlayersHUD_split
	{
		get { return Instance.m_playersHUD; }
	}
}
