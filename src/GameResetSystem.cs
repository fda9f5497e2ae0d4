/*
 * Prepares a round as a chain of callbacks: RandomMapAndShow picks a map and a birth point,
 * loading the map calls PresetPlant, planting calls FindInstantiatePoint, and the point that is
 * found places the camera, the player car and the poison gas before the start button is enabled.
 * ActiveAll starts the round's systems, and ResetAll tears them down, along with the GameItems
 * registered through AddNewGameItem and the AI cars found in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

//对局准备(随机地图与出生点)以及对局开始时启动、结束后重置各系统
public class GameResetSystem : MonoBehaviour
{
	public delegate void DelegatePresetPlant();
	public delegate void DelegateFindInstantiatePoint();
	public delegate void DelegateMoveCameraAndInstantiatePlayer(Vector3 position);

	/// <summary>
	/// Static, so registrations build up across rounds and across instances of this component until
	/// ResetAll clears them.
	/// </summary>
	private static List<GameItem> gameItems = new List<GameItem>();

	[SerializeField]
	private GameManager gameManager;
	[SerializeField]
	private MapsManager mapsManager;
	[SerializeField]
	private PlantAndStoneCreater plantAndStoneCreater;
	[SerializeField]
	private PlayerCreater playerCreater;
	[SerializeField]
	private GameCamera gameCamera;
	[SerializeField]
	private CarCreater carCreater;
	[SerializeField]
	private SimulationEventSystem simulationEventSystem;
	[SerializeField]
	private PoisonGas poisonGas;
	[SerializeField]
	private SafePoint safePoint;
	[SerializeField]
	private DistrictSystem districtSystem;
	[SerializeField]
	private TurboButton turboButton;
	[SerializeField]
	private WinLabel winLabel;
	[SerializeField]
	private Helicopter helicopter;

	private Vector3 bornPoint;

	public static void AddNewGameItem(GameItem gameItem)
	{
		gameItems.Add(gameItem);
	}

	//随机一张地图, 在其中随机出生点
	public void RandomMapAndShow()
	{
		int x = Random.Range(0, mapsManager.map2DArray.Length);
		int y = Random.Range(0, mapsManager.map2DArray[x].maps.Length);
		// The point lands in cell (x, y) of a 1000-unit grid, at least 100 units from the cell's
		// lower edges: x=2, y=1 gives X in 2100..2899 and Z in 1100..1899, because the int
		// Random.Range excludes its upper bound.
		bornPoint = new Vector3(x * 1000 + Random.Range(100, 900), 0, y * 1000 + Random.Range(100, 900));
		mapsManager.ShowMap(x, y, PresetPlant);
	}

	private void PresetPlant()
	{
		plantAndStoneCreater.PresetPlant(bornPoint, FindInstantiatePoint);
	}

	private void FindInstantiatePoint()
	{
		playerCreater.FindInstantiatePoint(bornPoint, MoveCameraAndInstantiatePlayer);
	}

	private void MoveCameraAndInstantiatePlayer(Vector3 position)
	{
		gameCamera.transform.position = position;
		playerCreater.CreatePlayer(position);
		gameCamera.player = playerCreater.nowCar.transform;
		poisonGas.SetPosionGasPosition(position);
		gameManager.StartGameButtonOpen();
		gameManager.DestroyLogo();
	}

	public void ActiveAll()
	{
		GameDifficultySystem.Reset();
		carCreater.Active();
		simulationEventSystem.Active();
		poisonGas.Active();
		safePoint.Active();
		turboButton.Active();
	}

	public void ResetAll()
	{
		carCreater.Reset();
		simulationEventSystem.Reset();
		poisonGas.Reset();
		safePoint.Reset();
		districtSystem.Reset();
		winLabel.Reset();
		helicopter.Reset();
		gameCamera.Reset();

		foreach(GameItem gameItem in gameItems)
		{
			// Items already destroyed elsewhere test false and are skipped.
			if(gameItem)
				gameItem.DestroyObj();
		}
		gameItems.Clear();

		foreach(Car car in FindObjectsOfType<Car>())
		{
			if(car.isAI)
				car.ForceDestroyObj();
		}
	}
}
