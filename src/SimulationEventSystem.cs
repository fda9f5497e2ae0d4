/*
 * Runs simulated background events with Unity Invoke timers. Active starts four chains that
 * reschedule themselves, and Reset cancels them along with any queued SurvivorDie2 calls. Handlers
 * broadcast and kill survivors only while GameManager.gameState is Start. SurvivorDie and Event3
 * stop rescheduling once leftSurvivorCount is 20 or less. Event1 and Event2 keep rescheduling in
 * any state until Reset.
 */
using UnityEngine;

public class SimulationEventSystem : MonoBehaviour
{
    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    private BroadcastSystem broadcastSystem;
    [SerializeField]
    private CarCreater carCreater;
    [SerializeField]
    private ItemCreater itemCreater;
    [SerializeField]
    private GameObject safePoint;

    public void Active()
    {
        // Random.Range with int arguments excludes the upper bound, so the first delays are
        // 15–299, 60–179, 120–599 and 120–599 seconds.
        Invoke("SurvivorDie", Random.Range(15, 300));
        Invoke("Event1", Random.Range(60, 180));
        Invoke("Event2", Random.Range(120, 600));
        Invoke("Event3", Random.Range(120, 600));
    }
    public void Reset()
    {
        CancelInvoke("SurvivorDie");
        CancelInvoke("SurvivorDie2");
        CancelInvoke("Event1");
        CancelInvoke("Event2");
        CancelInvoke("Event3");

    }

    private void Event1()
    {
        if (GameManager.gameState == GameState.Start)
        {
            //投放补给箱
            DistrictName districtName = (DistrictName)Random.Range(1, System.Enum.GetNames(typeof(DistrictName)).Length);
            broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SuppliesHaveBeenPutToTheSafetyPoint, "第" + districtName + "区");
            // The crate spawns at the safePoint object's position; the district only appears in
            // the message.
            itemCreater.InstantiateItem(safePoint.transform.position, 50);

        }
        // Rescheduled in any game state, so the chain keeps ticking until Reset cancels it.
        Invoke("Event1", Random.Range(60, 180));
    }
    private void Event2()
    {
        if (GameManager.gameState == GameState.Start)
        {
            //一片区域，投放补给箱
            DistrictName districtName = (DistrictName)Random.Range(1, System.Enum.GetNames(typeof(DistrictName)).Length);
            broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SupplyPlaneCrashedInACertainAreaALargeNumberOfScatteredSupplies, "第" + districtName + "区");
            // Gives 3 or 4 crates, since the upper bound is exclusive.
            int count = Random.Range(3, 5);
            for (int i = 0; i < count; i++)
            {
                itemCreater.InstantiateItem(safePoint.transform.position, 100);
            }


        }
        Invoke("Event2", Random.Range(120, 600));


    }

    private void Event3()
    {
        if (GameManager.gameState == GameState.Start)
        {
            //空袭
            DistrictName districtName = (DistrictName)Random.Range(1, System.Enum.GetNames(typeof(DistrictName)).Length);
            broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.ACertainAreaIsFierceFighting, "第" + districtName + "区");

        }


        // Queues 1–3 delayed deaths. Death i, counting from 0, lands 5(i+1) to 10(i+1)−1 seconds
        // later; for example, the third lands at 15–29 s. They are queued in any state, and
        // SurvivorDie2 checks the state itself.
        int count = Random.Range(1, 4);
        for (int i = 0; i < count; i++)
        {
            Invoke("SurvivorDie2", Random.Range(5 * (i + 1), 10 * (i + 1)));

        }
        // At 20 or fewer survivors this chain ends, and only SurvivorDie2 calls already queued
        // will still fire.
        if (GameManager.leftSurvivorCount > 20)
        {
            Invoke("Event3", Random.Range(120, 600));
        }

    }
    private void SurvivorDie()
    {

        if (GameManager.gameState == GameState.Start)
        {
            // Chooses one of four death messages, 0–3, at random.
            switch (Random.Range(0, 4))
            {
                case 0:
                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorBeKilledWithGunDown, string.Empty);//幸存者被流弹击死
                    break;
                case 1:
                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorBeKilledWithExplosion, string.Empty);//幸存者被炸弹炸死
                    break;
                case 2:

                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorDrowned, string.Empty);//幸存者溺水而亡
                    break;
                case 3:
                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorDrowningBeKilledWithPoison, string.Empty);//幸存者没有溺死，却被毒气毒死
                    break;

            }
        }
        // Once the state leaves Start or survivors fall to 20, this chain stops, and only a new
        // Active restarts it.
        if (GameManager.gameState == GameState.Start && GameManager.leftSurvivorCount > 20)
        {
            gameManager.SurvivorDie_Simulation();
            Invoke("SurvivorDie", Random.Range(15, 30));

        }

    }
    /// <summary>
    /// Does the same as SurvivorDie but never reschedules and has no floor of 20, so a burst from
    /// Event3 can take the count below 20.
    /// </summary>
    private void SurvivorDie2()
    {

        if (GameManager.gameState == GameState.Start)
        {
            switch (Random.Range(0, 4))
            {
                case 0:
                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorBeKilledWithGunDown, string.Empty);//幸存者被流弹击死
                    break;
                case 1:
                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorBeKilledWithExplosion, string.Empty);//幸存者被炸弹炸死
                    break;
                case 2:

                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorDrowned, string.Empty);//幸存者溺水而亡
                    break;
                case 3:
                    broadcastSystem.AddNewBroadcastMessage(GameBroadcastEventType.SurvivorDrowningBeKilledWithPoison, string.Empty);//幸存者没有溺死，却被毒气毒死
                    break;

            }
            gameManager.SurvivorDie_Simulation();
           
        }

    }
}
