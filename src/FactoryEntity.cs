/*
 * A spawner entity. Its trigger, a TimerTrigger by default, is ticked every physics step. Each
 * time it fires, the factory asks the board manager for productsToBuildOnTrigger entities of
 * productPrefabName. Products appear at the factory itself in LAUNCH mode, or on a random Floor1
 * tile in PLACE_RANDOM mode. The prefab name and count are saved to and read from EntityData
 * alongside the base position.
 */
using UnityEngine;

public class FactoryEntity : EntityObject
{
    public override string _real_type
    {
        get
        {
            return "FactoryEntity";
        }
    }
    public abstract class PlacmentMode
    {
        public const string LAUNCH = "LAUNCH";
        public const string PLACE_RANDOM = "PLACE_RANDOM";
    }
    public string productPrefabName;
    public int productsToBuildOnTrigger;
    public string placmentMode = PlacmentMode.PLACE_RANDOM;
    protected float placeRandom_range = 50;
    public TriggerBase trigger = new TimerTrigger();

    protected void Start()
    {
        base.Start();
        trigger.onTriggerFire.AddListener(TriggerFireEvent);
    }

    private void TriggerFireEvent()
    {
        // A count of zero or less builds nothing.
        for (int i = 0; i < productsToBuildOnTrigger; i++)
        {
            GameManager.instance.boardManager.AddEntity(productPrefabName, GetProductStartPosition());
        }
    }

    private Vector3 GetProductStartPosition()
    {
        switch (placmentMode)
        {
            case PlacmentMode.LAUNCH:
                return transform.position;
            case PlacmentMode.PLACE_RANDOM:
                bool validFound = false;
                int attemps = 0;
                while (!validFound && attemps < 40)
                {
                    attemps++;
                    // Coordinates are drawn within plus or minus placeRandom_range and truncated
                    // toward zero. With 50, any value from -50 to 50 can occur, and 0 is about
                    // twice as likely as any other.
                    int x = (int)Random.Range((-1 * placeRandom_range), placeRandom_range);
                    int y = (int)Random.Range((-1 * placeRandom_range), placeRandom_range);
                    TileObject tileObject = GameManager.instance.boardManager.GetTile(x, y);
                    // Only tiles whose GameObject name is Floor1 accept products; missing tiles
                    // and any other tile count as failed attempts.
                    if (tileObject != null && tileObject.GetRealType() == "Floor1")
                    {
                        validFound = true;
                        return tileObject.transform.position;
                    }
                }
                // After 40 failed picks this throws, which also aborts the rest of that trigger's
                // build loop.
                throw new System.Exception("No valid tiles found");
            default:
                throw new System.Exception("Invalid PlacmentMode:" + placmentMode);
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (trigger == null)
        {
            return;
        }
        trigger.Tick();
    }

    public override TrainingRoomData.EntityData ToEntityData()
    {
        TrainingRoomData.EntityData entityData = base.ToEntityData();
        entityData.Set("productPrefabName", productPrefabName);
        entityData.Set("productsToBuildOnTrigger", productsToBuildOnTrigger.ToString());
        return entityData;
    }

    public override void ParseData(TrainingRoomData.EntityData entityData)
    {
        base.ParseData(entityData);
        productPrefabName = entityData.Get("productPrefabName");
        // int.Parse throws if the stored count is not an integer.
        productsToBuildOnTrigger = int.Parse(entityData.Get("productsToBuildOnTrigger"));

    }
}
