/*
 * Only holds a public speed value, 2 by default, editable in the inspector.
 */
using UnityEngine;

public class OffsetThis : MonoBehaviour {
  public float speed = 2f;
}
