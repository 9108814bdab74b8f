/*
 * A BioEntityInteraction that adds nothing to the inherited Attach and Detatch.
 */
using UnityEngine;

public class JumpBioOutput : BioEntityInteraction
{
    public JumpBioOutput()
    {
    }
}
