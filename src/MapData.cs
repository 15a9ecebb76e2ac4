/*
 * Serializable record holding either a chunk's tile list or the generation seed; each constructor
 * fills only one of them.
 */
using System.Collections.Generic;

[System.Serializable]
public class MapData
{
	public List<int> TilesToSave;
	public int seed;

	public MapData (Chunk chunk)
    {
		TilesToSave = chunk.TilesToSave;
	}

	public MapData(Generation generation)
    {
		seed = generation.seed;
	}
}
