// Plain stand-in for the Facebook SDK wrapper, written for this project: it does nothing.
using UnityEngine;

public class FacebookController : MonoBehaviour
{
}
