// Stand-in for Cardboard's StereoController, outside code of a device's SDK: only the field that
// noDirectRender sets.
using UnityEngine;

public class StereoController : MonoBehaviour
{
    public bool directRender = true;
}
