/*
 * Declares an empty component type whose constructor does nothing.
 */
using UnityEngine;

public class SuperimposedTextObject : MonoBehaviour
{
	public SuperimposedTextObject()
	{

	}
}
