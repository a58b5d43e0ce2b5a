/*
 * An empty component; its Start and Update have no body.
 */
using UnityEngine;

public class SchoolItem : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
