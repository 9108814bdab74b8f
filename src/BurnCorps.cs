/*
 * A corpse variant that fades out through CorpsBase and reports "BurnCorps" as its class name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BurnCorps : CorpsBase
{
    public override string _class_name { get { return "BurnCorps"; } }

}
