/*
 * Empty component: it holds no data and runs no code.
 */
using UnityEngine;

public class TargetPos : MonoBehaviour
{
}
