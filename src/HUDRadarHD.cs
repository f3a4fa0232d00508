/*
 * Shows opponents and in-flight pies that lie within range along the camera's forward axis on a
 * horizontal radar strip. Awake clones a template RadarItem into fixed pools: 8 for characters and
 * 20 each for plain and autolock pies. StartRace binds each driver's local index to a character
 * slot, and pie launch and destroy events hand out and free pie slots through per-type
 * dictionaries keyed by pie id. Once OnEnterRaceGameState has run, FixedUpdate lays out the items
 * every m_refreshRate-th step. Sideways offset sets x, and distance sets scale, alpha and depth.
 */
using System.Collections.Generic;
using Galnovo;
using UnityEngine;
using UnityEngine.UI;

public class HUDRadarHD : MonoBehaviour
{
	private enum RADAR_ITEM_TYPE
	{
		PLAYER = 0,
		PIE = 1,
		AUTOPIE = 2,
	}

	/// <summary>
	/// Equality and hash use only the slot index, so ContainsValue in OnLaunchPie finds a taken
	/// slot whatever the entity.
	/// </summary>
	private struct HUDPie
	{
		public PieBonusEntity entity;
		public int index;

		public HUDPie(PieBonusEntity pie, int pieIndex)
		{
			this.entity = pie;
			this.index = pieIndex;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is HUDPie))
				return false;

			HUDPie toOtherPie = (HUDPie)obj;
			return this.index == toOtherPie.index;
		}

		public override int GetHashCode()
		{
			return index.GetHashCode();
		}
	}

	/// <summary>
	/// Share of the rect width the radar spans. Half of it is the largest x offset.
	/// </summary>
	private const float PERCENTAGE_OF_SCREEN_USED = 0.8f;
	private const float MAX_LATERAL_DISTANCE = 50.0f;
	/// <summary>
	/// Items closer than this are hidden.
	/// </summary>
	private const float MIN_DISTANCE = 2.25f;

	[SerializeField] private Sprite m_pieSprite = null;
	[SerializeField] private Sprite m_autolockPieSprite = null;
	[SerializeField] private RadarItem m_radarItem = null;

	/// <summary>
	/// The layout is recomputed once every this many FixedUpdate calls.
	/// </summary>
	[SerializeField] private int m_refreshRate = 5;
	/// <summary>
	/// The sideways offset is clamped to plus or minus this value, then divided by it to give -1 to
	/// 1.
	/// </summary>
	[SerializeField] private float m_maxLateralDistance = 3;
	[SerializeField] private float m_maxPlayerDistance = 25;
	[SerializeField] private float m_maxPieDistance = 60;

	/// <summary>
	/// Indexed by local driver index.
	/// </summary>
	private RadarItem[] m_characters = new RadarItem[8];
	private RadarItem[] m_pies = new RadarItem[20];
	private RadarItem[] m_autolockPies = new RadarItem[20];

	private Driver m_player = null;
	private int m_playerIndex = -1;
	private RcVehicleRaceStats m_playerStats = null;
	/// <summary>
	/// Driver GameObject, local driver index, renderer and race stats. FixedUpdate reads only the
	/// first two.
	/// </summary>
	private List<(GameObject, int, Renderer, RcVehicleRaceStats)> m_vehicles;
	private Transform[] m_vehicleTransforms = new Transform[8];

	/// <summary>
	/// Maps pie id to pool slot. A slot of -1 means the pool was full at launch and the pie is not
	/// drawn.
	/// </summary>
	private Dictionary<int, HUDPie> m_piesIdToPiesIndex = new ();
	private Dictionary<int, HUDPie> m_autopiesIdToAutopiesIndex = new();

	private bool m_hasStart = false;
	private float m_screenHalfWidth = 0;
	private Transform m_playerTransform = null;
	/// <summary>
	/// Step counter for the refresh throttle.
	/// </summary>
	private int m_update = 0;

	private GameObject m_imagesParent;

	/// <summary>
	/// Exit must be called to remove these listeners. A rect 1000 wide gives a half width of 400.
	/// </summary>
	public void Enter ()
	{
		PieBonusEntity.OnLaunchRelay.AddListener(OnLaunchPie);
		PieBonusEntity.OnDestroyRelay.AddListener(OnDestroyPie);
		UpsideDownBonusEffect.OnLaunch += LaunchAnim;
		SpinBonusEffect.OnLaunch += LaunchAnim;

		RectTransform rect = GetComponent<RectTransform>();
		m_screenHalfWidth = rect.rect.width * PERCENTAGE_OF_SCREEN_USED / 2.0f;
	}

	public void Exit()
	{
		PieBonusEntity.OnLaunchRelay.RemoveListener(OnLaunchPie);
		PieBonusEntity.OnDestroyRelay.RemoveListener(OnDestroyPie);
		UpsideDownBonusEffect.OnLaunch -= LaunchAnim;
		SpinBonusEffect.OnLaunch -= LaunchAnim;
	}

	public void StartRace(Driver playerDriver)
	{
		m_vehicles = new List<(GameObject, int, Renderer, RcVehicleRaceStats)>();

		// Local driver indexes address both m_characters and m_vehicleTransforms.
		m_playerIndex = Singleton<GameManager>.Instance.GameMode.GetLocalDriverIndexFromDriverId(playerDriver.Id);
		m_player = playerDriver;
		m_playerStats = playerDriver.Kart.RaceStats;
		m_playerTransform = m_player.transform;
		foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
		{
			var kart = driver.Kart;
			var localDriverIndex = Singleton<GameManager>.Instance.GameMode.GetLocalDriverIndexFromDriverId(driver.Id);
			kart.OnRaceEnded += OnVehicleRaceEnded;

			ECharacter character = driver.GetComponentInChildren<CharacterCarac>().Owner;

			m_vehicles.Add((driver.gameObject, localDriverIndex, driver.GetComponentInChildren<SkinnedMeshRenderer>(), driver.Kart.RaceStats));

			m_vehicleTransforms[localDriverIndex] = driver.transform;

			m_characters[localDriverIndex].MainImage.sprite = UISprites.CharactersFaces[(int)character];
		}
		foreach (RadarItem character in m_characters)
		{
			character.gameObject.SetActive(false);
		}
		foreach (RadarItem pie in m_pies)
		{
			pie.gameObject.SetActive(false);
		}
		foreach (RadarItem pie in m_autolockPies)
		{
			pie.gameObject.SetActive(false);
		}

		m_piesIdToPiesIndex.Clear();
		m_autopiesIdToAutopiesIndex.Clear();

		// Positions stay frozen until OnEnterRaceGameState.
		m_hasStart = false;
	}

	public void OnEnterRaceGameState()
	{
		m_hasStart = true;
	}

	public void EndRace()
	{
		m_hasStart = false;
	}

	public void FixedUpdate()
	{
		// Runs every step before the throttle, hiding all images while the player goes the wrong
		// way.
		m_imagesParent.SetActive(!m_player.Hud.Position.WrongWay);

		//Don't update the radar every frame, it's enough to do it once every m_refreshRate (as it probably won't evolve much)
		if (!m_hasStart || (++m_update) % m_refreshRate != 0)
			return;

		float playerPos = m_playerStats.GetDistToEndLine();

		foreach ((GameObject gameObject, int gameObjectIndex, Renderer renderer, RcVehicleRaceStats stats) in m_vehicles)
		{
			// Skips the player's own kart and destroyed drivers.
			if (gameObjectIndex == m_playerIndex || gameObject == null)
				continue;

			var vehicleTransform = m_vehicleTransforms[gameObjectIndex];
			UpdatePositionOnRadar(RADAR_ITEM_TYPE.PLAYER, vehicleTransform, m_characters[gameObjectIndex]);
		}

		UpdatePies(RADAR_ITEM_TYPE.PIE, playerPos, m_piesIdToPiesIndex, m_pies);
		UpdatePies(RADAR_ITEM_TYPE.AUTOPIE, playerPos, m_autopiesIdToAutopiesIndex, m_autolockPies);
	}

	private void Awake()
	{
		// The first child holds the images toggled in FixedUpdate.
		m_imagesParent = transform.GetChild(0).gameObject;

		//Instanciation of Characters
		for (int i = 0; i < m_characters.Length; ++i)
		{
			m_characters[i] = Instantiate(m_radarItem, m_radarItem.transform.parent);
			m_characters[i].gameObject.SetActive(false);
		}

		//Instanciation of Pies
		for (int i = 0; i < m_pies.Length; ++i)
		{
			m_pies[i] = Instantiate(m_radarItem, m_radarItem.transform.parent);
			m_pies[i].gameObject.SetActive(false);
			m_pies[i].MainImage.sprite = m_pieSprite;
		}
		for (int i = 0; i < m_autolockPies.Length; ++i)
		{
			m_autolockPies[i] = Instantiate(m_radarItem, m_radarItem.transform.parent);
			m_autolockPies[i].gameObject.SetActive(false);
			m_autolockPies[i].MainImage.sprite = m_autolockPieSprite;
		}
		// The template is hidden so only its clones are shown.
		m_radarItem.gameObject.SetActive(false);
	}

	private void LaunchAnim(Driver driver)
	{
		m_characters[driver.LocalId].MainImage.GetComponent<Animation>().Play();
	}

	private void OnVehicleRaceEnded(RcVehicle vehicle)
	{
		// Hides the whole radar when the player's own kart finishes.
		if(vehicle is Kart && Singleton<GameManager>.Instance.GameMode.GetLocalDriverIndexFromDriverId(vehicle.GetVehicleId()) == m_playerIndex)
        {
			gameObject.SetActive(false);
		}
	}

	private void UpdatePies(RADAR_ITEM_TYPE type, float playerPos, Dictionary<int, HUDPie> piesIdToPiesIndex, RadarItem[] pies)
	{
		// Priority pushes pies in front in z: plain pies by 1, autolock pies by 2.
		int priority = type == RADAR_ITEM_TYPE.PIE ? 1 : 2;
		foreach (var pie in piesIdToPiesIndex.Values)
		{
			// Pies launched while the pool was full have index -1 and are skipped.
			if (pie.index < 0)
				continue;

			var radarItem = pies[pie.index];
			UpdatePositionOnRadar(type, pie.entity.transform, radarItem, priority);
		}
	}

	/// <summary>
	/// relativeLocation is 1 at distance 0 and 0 at maxDistance. At distance 15 with a maximum of
	/// 25 it is 0.4, which gives scale and player alpha Lerp(0.25, 1, 0.4) = 0.55 and z = -0.4 -
	/// priority. posX, from -1 to 1, is scaled by the half width.
	/// </summary>
	private void UpdateRadarItem(RADAR_ITEM_TYPE type, RadarItem item, float posX, float distance, float maxDistance, int priority)
	{
		if (!item.gameObject.activeSelf)
			item.gameObject.SetActive(true);

		float relativeLocation = 1.0f - distance / maxDistance;
		float xPos = posX * m_screenHalfWidth;

		if(type == RADAR_ITEM_TYPE.PLAYER)
        {
			float alpha = Mathf.Lerp(0.25f, 1f, relativeLocation);
			Color imageColor = item.MainImage.color;
			imageColor.a = alpha;
			item.MainImage.color = imageColor;
			imageColor = item.CursorImage.color;
			imageColor.a = alpha;
			item.CursorImage.color = imageColor;
		}

		item.transform.localPosition = new Vector3(xPos, item.transform.localPosition.y, -relativeLocation-priority);
		item.transform.localScale = Vector3.one * Mathf.Lerp(0.25f, 1f, relativeLocation);
	}

	private void UpdatePositionOnRadar(RADAR_ITEM_TYPE type, Transform itemTransform, RadarItem item, int priority = 0)
	{
		if (item == null)
			return;

		// The vector runs from the item to the player. The item is shown only if it points along
		// the camera's forward axis and its length lies between MIN_DISTANCE and the type's
		// maximum. Otherwise the item is hidden.
		Vector3 vectorToItem = m_playerTransform.position - itemTransform.position;
		float distanceToItem = vectorToItem.magnitude;

		bool isItemAhead = Vector3.Dot(vectorToItem, m_player.Kart.AttachedCamera.transform.forward) > 0;
		float maxDistance = type == RADAR_ITEM_TYPE.PLAYER ? m_maxPlayerDistance : m_maxPieDistance;
		if (isItemAhead && distanceToItem >= MIN_DISTANCE && distanceToItem <= maxDistance)
		{
			float lateralPosition = 0;
			// Autolock pies stay centred at x 0.
			if(type != RADAR_ITEM_TYPE.AUTOPIE)
				lateralPosition = Mathf.Clamp(Vector3.Dot(vectorToItem, -m_player.Kart.AttachedCamera.transform.right), -m_maxLateralDistance, m_maxLateralDistance) / m_maxLateralDistance;

			UpdateRadarItem(type, item, lateralPosition, distanceToItem, maxDistance, priority);
		}
		else
		{
			if (item.gameObject.activeSelf)
				item.gameObject.SetActive(false);
		}
	}

	private void OnLaunchPie(PieBonusEntity pie)
	{
		// Ignores pies flagged IsBehind and pies this player launched.
		if (pie.IsBehind || pie.Launcher.DriverId == m_player.Id)
			return;

		Dictionary<int, HUDPie> dictionaryToUse;
		RadarItem[] radarPies;
		GetSpecificPieElements(pie, out dictionaryToUse, out radarPies);

		// Takes the lowest slot no tracked pie uses. With slots 0 and 2 taken, it picks 1, and
		// with all 20 taken it stays -1.
		HUDPie toFindPie = new(null, -1);
		int freeIndex = -1;
		for (int i = 0; i < radarPies.Length; ++i)
		{
			toFindPie.index = i;
			if (!dictionaryToUse.ContainsValue(toFindPie))
			{
				freeIndex = i;
				break;
			}
		}

		// A pie id already present makes Dictionary.Add throw.
		dictionaryToUse.Add(pie.Id, new HUDPie(pie, freeIndex));
	}

	private void OnDestroyPie(PieBonusEntity pie)
	{
		// No correspondance found on another driver, no removal needed.
		if (pie.IsBehind || pie.Launcher.DriverId == m_player.Id)
			return;

		Dictionary<int, HUDPie> dictionaryToUse;
		RadarItem[] radarPies;
		GetSpecificPieElements(pie, out dictionaryToUse, out radarPies);

		HUDPie correspondingPie= default;
		if (dictionaryToUse.TryGetValue(pie.Id, out correspondingPie) && correspondingPie.index != -1)
		{
			// Hiding the item frees its slot for the next launch once the entry is removed.
			radarPies[correspondingPie.index].gameObject.SetActive(false);
		}

		dictionaryToUse.Remove(pie.Id);
	}

	private void GetSpecificPieElements(PieBonusEntity pie, out Dictionary<int, HUDPie> dictionaryToUse, out RadarItem[] pies)
	{
		// Autolock pies go to their own dictionary and pool. All other pies go to the plain ones.
		if(pie is AutolockPieBonusEntity autolockPie)
        {
			dictionaryToUse = m_autopiesIdToAutopiesIndex;
			pies = m_autolockPies;
		}
        else
        {
			dictionaryToUse = m_piesIdToPiesIndex;
			pies = m_pies;
		}
		
	}
}
