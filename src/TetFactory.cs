/*
 * Lazily created singleton that pools tetromino GameObjects per type. On creation it makes two
 * parent objects kept across scene loads, loads a piece and a block prefab for each of the first
 * tetCount TetType names, fills a stack of inactive pieces per type and builds one greyed ghost
 * per type. GetTet pops, reskins and activates a piece, while blocks are instantiated fresh on
 * each call; both go through TetReskinner. Unloading the scene named Game hides every ghost.
 */
using UnityEngine.SceneManagement;
using SynoRel;
using System;
using System.Collections.Generic;
using JsonParams;
using UnityEngine;

public class TetFactory {
	private static TetFactory	 _instance;
	public static TetFactory instance {
		get {
			return _instance ?? (_instance = new TetFactory());
		}
	}

	private const int initialPoolSize = 5;
	private string[] tetNames;
	private int tetCount;
	private GameObject tetFactoryGo;
	private GameObject ghostFactoryGo;
	private Material greyMat;
	private List<Stack<Tetromino>> tetPool = new List<Stack<Tetromino>>();
	private List<Tetromino> ghostPool = new List<Tetromino>();
	private List<GameObject> tetPrefabs = new List<GameObject>();
	private List<GameObject> blockPrefabs = new List<GameObject>();

	private TetFactory () {
		tetFactoryGo = new GameObject("TetFactoryPool");
		GameObject.DontDestroyOnLoad(tetFactoryGo);
		ghostFactoryGo = new GameObject("GhostFactoryPool");
		GameObject.DontDestroyOnLoad(ghostFactoryGo);
		// tetNames and greyMat must be set before initPool, which reads both.
		tetNames = Enum.GetNames(typeof(TetType));
		// Only indices 0 to 6 of tetNames get prefabs, pools and ghosts.
		tetCount = 7;
		string greyMatPath = "Material/Greyscale";
		greyMat = Resources.Load<Material>(greyMatPath);
		initPool();

		SceneManager.sceneUnloaded += (Scene scene) => {
			if (scene.name == "Game") {
				FactoryReset();
            }
        };
	}
		
	private void initPool () {
		initPrefabs()		;
		for (int i = 0; i < tetCount; i++) {
			tetPool.Add(new Stack<Tetromino>());
			// Each type starts with initialPoolSize (5) inactive pieces.
			expandPool(i);
		}

		for (int i = 0; i < tetCount; i++) {
			GameObject go = GameObject.Instantiate(tetPrefabs[i]);
			go.SetActive(false);
			go.transform.parent = ghostFactoryGo.transform;
			Tetromino tet = go.GetComponent<Tetromino>();
			tet.blocks = go.getFirstGenDescendantComponents<Block>();
			tet.bodySprite.material = greyMat;
			// A semi-transparent white tint over the greyscale material sets ghosts apart from
			// live pieces.
			tet.bodySprite.color = new Color(1, 1, 1, 0.5019608f);
			ghostPool.Add(tet);
		}
		
	}

	private void expandPool (int index) {
		for (int i = 0; i < initialPoolSize; i++) {
			GameObject go = GameObject.Instantiate(tetPrefabs[index]);
			go.SetActive(false);
			go.transform.parent = tetFactoryGo.transform;
			Tetromino tet = go.GetComponent<Tetromino>();
			tet.blocks = go.getFirstGenDescendantComponents<Block>();
			tetPool[index].Push(tet);
		}
	}

	private void initPrefabs () {
		for (int i = 0; i < tetCount; i++) {
			string tetPath = "Game Prefabs/Tetrominos/" + tetNames[i];
			string blockPath = "Game Prefabs/Tetrominos/Blocks/" + tetNames[i] + "Block";
			tetPrefabs.Add(ResourceLoader.instance.loadPrefab(tetPath));
			blockPrefabs.Add (ResourceLoader.instance.loadPrefab(blockPath));
			Debug.Log ("Block prefab count: " + blockPrefabs.Count);
		}
	}
		
	public Tetromino GetTet (int index) {
		// An empty stack grows by 5 before popping: after five gets for index 2, the sixth call
		// adds five and leaves four.
		if (tetPool[index].Count <= 0) {
			expandPool(index);
		}
		Tetromino t = tetPool[index].Pop();
		TetReskinner.instance.Reskin(t);
		t.gameObject.SetActive(true);
		return t;
	}

	public Tetromino GetTet (TetType typ) {
		if (tetPool[(int)typ].Count <= 0) {
			expandPool((int)typ);
        }
		Tetromino t = tetPool[(int)typ].Pop();
		TetReskinner.instance.Reskin(t);
		t.gameObject.SetActive(true);
		return t;
    }

	public void ReturnTet (Tetromino tet) {
		tet.gameObject.SetActive(false);
		// Returned pieces are destroyed, not pushed back, so a stack refills only through
		// expandPool.
		GameObject.Destroy(tet.gameObject);
	}

	public Block GetBlock (int index) {
		GameObject go = GameObject.Instantiate(blockPrefabs[index]);
		Block block = go.GetComponent<Block>();
		// type is set before Reskin, which picks the head sprite from block.type.
		block.type = (TetType)index;
		block.intact = false;
		TetReskinner.instance.Reskin(block);
		return block;
	}

	public Block GetBlock (TetType typ) {
		GameObject go = GameObject.Instantiate(blockPrefabs[(int)typ]);
		Block block = go.GetComponent<Block>();
		block.type = typ;
		block.intact = false;
		TetReskinner.instance.Reskin(block);
		return block;
	}

	public Tetromino GetGhost (int index) {
		// Each type has one shared ghost and all ghosts are hidden first, so at most one ghost is
		// active at a time.
		TurnOffGhosts();
		ghostPool[index].gameObject.SetActive(true);
		TetReskinner.instance.Reskin(ghostPool[index]);
		return ghostPool[index];
	}

	public void ReturnGhost (Tetromino tet) {
		tet.gameObject.SetActive(false);
	}

	private void TurnOffGhosts () {
		foreach(Tetromino g in ghostPool) {
			g.gameObject.SetActive(false);
		}
	}

	public void FactoryReset () {
		TurnOffGhosts();	
		Debug.Log ("TetFactory is reset!") ;
    }
}
