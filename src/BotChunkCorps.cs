/*
 * A corpse variant that fades out through CorpsBase and reports "BotChunkCorps" as its class name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BotChunkCorps : CorpsBase
{
    public override string _class_name { get { return "BotChunkCorps"; } }

}
