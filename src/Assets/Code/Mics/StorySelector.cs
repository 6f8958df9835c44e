/*
 * Marks a story entry by id, which Program's story command matches.
 */
using UnityEngine;

public class StorySelector : MonoBehaviour {

	public int id;
}
