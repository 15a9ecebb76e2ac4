/*
 * Streams chunks around the camera. Each frame it computes a window from the camera's top-right
 * world point, unloads chunks under chunkRoot that lie outside it and, when no load is running,
 * starts Manager. Manager snapshots chunk positions on the main thread and LoadChunk lists the
 * missing grid cells on a worker thread. The instantiation is queued back for Update to run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class LoadManager : MonoBehaviour
{
	System.Threading.Thread t;
	List<System.Action> functionsToRunInMainThread;
	public GameObject Chunk;
	private bool MainScene;
	private GameObject chunkRoot;
	List<Vector3> chunksToLoad;
	List<Vector3> chunks;
	Generation g;
	int leftBorder;
	int rightBorder;
	int botBorder;
	int topBorder;
	int startX;
	int startY;
	bool exists;
	bool loading;

	void Start()
	{
		g = GameObject.FindGameObjectWithTag("Generation").GetComponent<Generation>();
		chunkRoot = GameObject.FindGameObjectWithTag("ChunkRoot");

		MainScene = g.MainScene;

		functionsToRunInMainThread = new List<System.Action>();

		Vector3 distance = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		// Right screen edge in world units at start; UpdateBorders subtracts twice this value to
		// reach the left and bottom edges.
		startX = (int)distance.x;
		startY = (int)distance.y;
	}

	void Update()
	{
		lock (functionsToRunInMainThread) UpdateBorders();
		lock (functionsToRunInMainThread) UnloadChunk();

		// Queued actions run in the order they were added; the lock keeps the worker from adding
		// while the list is drained.
		lock (functionsToRunInMainThread)
		while (functionsToRunInMainThread.Count > 0)
		{
			System.Action task = functionsToRunInMainThread[0];
			functionsToRunInMainThread.RemoveAt(0);
			task();
		}

		if (!loading)
			StartCoroutine(Manager());
	}

	IEnumerator Manager()
	{
		// One load at a time: the next starts once this one's chunks stand under chunkRoot.
		loading = true;
		// Any non-null yield waits one frame before the snapshot.
		yield return 0.01;

		lock (functionsToRunInMainThread)
		{
			chunks = new List<Vector3>();
			foreach (Transform child in chunkRoot.transform)
			{
				Vector3 pos = child.GetComponent<Chunk>().Position;
				chunks.Add(new Vector3(pos.x, pos.y, 0));
			};
		}

		StartThreadedFunction(() => LoadChunk());
	}

	public void StartThreadedFunction(System.Action someFunction)
	{
		// One loading thread at a time, and none while the main thread reads or runs what they share.
		t = new System.Threading.Thread(() => { lock (functionsToRunInMainThread) someFunction(); });
		t.Start();
	}

	public void QueueMainThreadFunction(System.Action someFunction)
	{
		functionsToRunInMainThread.Add(someFunction);
	}

	private void UpdateBorders()
	{
		Vector3 distance = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

		// The window reaches 2 chunk sizes past the right edge and left edge and 5 below; in the
		// main scene the bottom is measured from the top edge, and the top is raised by twice
		// startY.
		rightBorder = ((int)distance.x) + g.size * 2;
		topBorder = (int)distance.y;
		leftBorder = (int)distance.x - (startX * 2) - g.size * 2;
		botBorder = ((int)distance.y) - (startY * 2) - g.size * 5;

		if (MainScene == true)
		{
			botBorder = ((int)distance.y) - g.size * 5;
			topBorder = ((int)distance.y) + (startY * 2);
		}
	}

	private void LoadChunk()
	{
		// Raises leftBorder to the next multiple of g.size, and setting i to g.size ends the loop;
		// with size 16 and leftBorder -37, -37 % 16 is -5, so it steps up to -32 and stops.
		for (int i = 0; i < g.size; i++)
		{
			if (leftBorder % g.size == 0)
			{
				i = g.size;
			}
			else
			{
				leftBorder++;
			}
		}

		for (int i = 0; i < g.size; i++)
		{
			if (botBorder % g.size == 0)
			{
				i = g.size;
			}
			else
			{
				botBorder++;
			}
		}

		int yMax = topBorder;
		int yMin = botBorder;
		int xMin = leftBorder;
		int xMax = rightBorder;

		chunksToLoad = new List<Vector3>();
		// Each grid cell in the window is kept only if no chunk in the snapshot has the same x and
		// y.
		for (int x = xMin; x < xMax; x += g.size)
		{
			for (int y = yMin; y < yMax; y += g.size)
			{
				exists = false;
				for (int i = 0; i < chunks.Count; i++)
				{
					Vector3 pos = chunks[i];
					if (pos.x == x && pos.y == y)
					{
						exists = true;
					}
				}
				if (exists == false)
				{
					chunksToLoad.Add(new Vector3(x, y, 0));
				}
			}
		}

		// Instantiate must run on the main thread, so it is queued; clearing loading there lets
		// Update start the next Manager.
		System.Action renderingProc = delegate
		{
			for (int i = 0; i < chunksToLoad.Count; i++)
			{
				Instantiate(Chunk, chunksToLoad[i], transform.rotation, chunkRoot.transform);
			}
			chunksToLoad.Clear();
			loading = false;
		};

		QueueMainThreadFunction(renderingProc);
	}

	void UnloadChunk()
    {
		// Chunks are gathered first and unloaded only after the loop over chunkRoot's children has
		// finished.
		List<Chunk> chunksToBeUnloaded = new List<Chunk>();
		foreach (Transform child in chunkRoot.transform)
		{
			var chunk = child.GetComponent<Chunk>();
			var pos = chunk.Position;
			if (chunk != null)
            {
				if (pos.x < leftBorder || pos.x > rightBorder || pos.y < botBorder || pos.y > topBorder)
				{
					chunksToBeUnloaded.Add(chunk);
				}
			}			
		};

		foreach (var chunk in chunksToBeUnloaded)
		{
			if (chunk != null)
				chunk.Unload();
		}
	}
}
