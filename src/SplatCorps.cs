/*
 * A corpse variant that fades out through CorpsBase and identifies itself by the _class_name
 * string below.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplatCorps: CorpsBase
{
    public override string _class_name { get { return "SplayCorps"; } }
}
