/*
 * A corpse variant that fades out through CorpsBase and reports "ExplodeCorps" as its class name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExplodeCorps : CorpsBase
{
    public override string _class_name { get { return "ExplodeCorps"; } }
}
