/*
 * Base tutorial step; subclasses override the per-frame CheckIfHappening to report completion.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public int order;
    [TextArea(1, 3)]
    public string explanation;


    public virtual void CheckIfHappening()
    {

    }
}
