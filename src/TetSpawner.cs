/*
 * Supplies tetrominoes to play. It draws piece indices from a randomised bag, keeps a queue of
 * preview pieces stacked in the preview box, and manages a single hold slot. GetTet and SwapTet
 * both take the front of the queue through LoadFromPreview, which reparents that piece under the
 * shared "Tet Parent" object and immediately tops the queue back up to GameStandard.previewPieces.
 * SaveInto and LoadFrom record and rebuild the preview queue and the held piece as TetType values
 * through a GameSave.
 */
using System.Collections.Generic;
using UnityEngine;

public class TetSpawner : MonoBehaviour{
    /// <summary>
    /// Vertical distance in world units between neighbouring preview slots.
    /// </summary>
    const float previewSpacing = 4.0f;

    Transform preview, hold;
    Vector3 previewPos;

    /// <summary>
    /// A linked list, so that a randomly chosen node can be removed from the middle; it holds piece
    /// indices 0 to 6.
    /// </summary>
    LinkedList<int> eightBag = new LinkedList<int>();

    Queue<Tetromino> previewQueue = new Queue<Tetromino>();
    Tetromino heldTet;

    public static List<Tetromino> ghostPool = new List<Tetromino>();

    // The keeper of all tetrominos.
    Transform tetParent;



    void Awake()
    {
        preview = GameObject.FindGameObjectWithTag("PreviewBox").transform;
        hold = GameObject.FindGameObjectWithTag("HoldBox").transform;

        tetParent = new GameObject("Tet Parent").transform;

        previewPos = preview.position;

        if (previewQueue.Count > 0)
            previewQueue.Clear();

        eightBag.Clear();
        ReloadPreview();
    }

    #region 8Bag

    /// <summary>
    /// Refills when empty, then walks from First to a uniformly chosen position and removes that
    /// node. For example, with 8 entries and randomIndex 3, it returns the fourth value. Removing
    /// each drawn value means every index 0 to 6 comes out before the next refill.
    /// </summary>
    int GetFromBag()
    {
        if (eightBag.Count <= 0)
        {
            Refill8Bag();
        }
        int randomIndex = UnityEngine.Random.Range(0, eightBag.Count);
        LinkedListNode<int> last = eightBag.First;
        for (int i = 0; i < randomIndex; i++)
            last = last.Next;

        int val = last.Value;
        eightBag.Remove(last);

        return val;
    }

    void Refill8Bag()
    {
        eightBag.Clear();

        // 8 Bag: 7 pieces + 1 duplicate
        for (int i = 0; i < 7; i++)
            eightBag.AddFirst(i);

        // Random here is UnityEngine.Random, whose integer Range excludes the maximum, so the
        // extra duplicate is also 0 to 6 and the bag holds 8 entries.
        eightBag.AddFirst(Random.Range(0, 7));
    }

    #endregion

    #region Preview

    /// <summary>
    /// Adds nothing if the queue already holds previewPieces or more.
    /// </summary>
    void ReloadPreview()
    {
        while (previewQueue.Count < GameStandard.previewPieces)
        {
            LoadIntoPreview(GetFromBag());
        }
    }

    void LoadIntoPreview(int index)
    {
        Tetromino tet = TetFactory.instance.GetTet(index);

        // The piece is placed previewSpacing × previewPieces below previewPos, and then the whole
        // box moves up one slot. With 3 previews, three loads leave the oldest piece at previewPos
        // and the newer ones 4 and 8 units below it.
        tet.transform.position = previewPos - tet.centre.localPosition;

        tet.transform.Translate(Vector3.down * previewSpacing * GameStandard.previewPieces);

        // Setting parent keeps the world position, so the piece rides along with the box
        // translation on the next line.
        tet.transform.parent = preview;

        preview.Translate(Vector3.up * previewSpacing);

        previewQueue.Enqueue(tet);
    }

    void EmptyPreview()
    {
        foreach (Tetromino t in previewQueue)
        {
            // Destroy takes effect at the end of the frame, so the objects still exist until then.
            Destroy(t.gameObject);
        }

        previewQueue.Clear();
    }

    #endregion
    /// <summary>
    /// Used by game to get next piece. Pops off queue.
    /// </summary>
    /// <returns>Tetromino of next piece</returns>
    public Tetromino GetTet()
    {
        Tetromino next = LoadFromPreview();

        return next;
        
    }

    /// <summary>
    /// Swap current piece into hold.
    /// </summary>
    public Tetromino SwapTet(Tetromino inTet)
    {
        Tetromino ret;

        // On the first hold, the incoming piece is parked and the next preview piece goes into
        // play. After that, the parked piece and the incoming piece trade places. Either way, the
        // held piece is reset upright and aligned by its centre in the hold box.
        if (heldTet == null)
        {
            // Load from preview into play
            heldTet = inTet;
            inTet.ResetRot();
            inTet.transform.position = hold.position - inTet.centre.localPosition;

            ret = LoadFromPreview();
        }
        else
        {
            // Swap held into play
            ret = heldTet;

            heldTet = inTet;
            inTet.ResetRot();
            inTet.transform.position = hold.position - inTet.centre.localPosition;
        }

        return ret;
    }

    /// <summary>
    /// Dequeue throws if the queue is empty. The piece is reparented before ReloadPreview so that
    /// the box's upward move does not carry the outgoing piece with it.
    /// </summary>
    Tetromino LoadFromPreview()
    {
        Tetromino next = previewQueue.Dequeue();
        next.transform.parent = tetParent;
        ReloadPreview();

        return next;
    }

    /// <summary>
    /// Discards the hold and the current preview and draws fresh pieces; the bag's remaining
    /// contents are kept.
    /// </summary>
    public void Continue()
    {
        if (heldTet != null)
            Destroy(heldTet.gameObject);

        heldTet = null;

        EmptyPreview();
        ReloadPreview();
    }

    /// <summary>
    /// Types are written front first, so LoadFrom can replay them in the same order. An empty hold
    /// is recorded as TetType.NONE.
    /// </summary>
    public void SaveInto(GameSave save)
    {
        Tetromino[] pending = previewQueue.ToArray();

        for (int i = 0; i < pending.Length; i++)
        {
            save.previewQueue.Enqueue(pending[i].tetType);
        }

        if (heldTet != null)
            save.heldTet = heldTet.tetType;
        else
            save.heldTet = TetType.NONE;
    }
    /// <summary>
    /// The saved current piece is queued first, so the next GetTet returns it. The saved queue is
    /// drained by this call, and ReloadPreview is not run here, so the queue can hold one extra
    /// piece until the next dequeue.
    /// </summary>
    public void LoadFrom(GameSave save)
    {
        EmptyPreview();

        LoadIntoPreview((int)save.currentTet);

        while (save.previewQueue.Count > 0)
        {
            LoadIntoPreview((int)save.previewQueue.Dequeue());
        }
        
        if(save.heldTet != TetType.NONE)
        {
            // This uses the factory's TetType overload, unlike the integer index used for the
            // preview pieces.
            Tetromino tetToLoad = TetFactory.instance.GetTet(save.heldTet);
            tetToLoad.transform.parent = tetParent;

            heldTet = tetToLoad;
            heldTet.transform.position = hold.position - heldTet.centre.localPosition;


        }
       
    }


    
}
