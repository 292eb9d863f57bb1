/*
 * Controls one tetromino: spawning, dropping, sideways moves, clockwise rotation with wall kicks,
 * locking to the board, and a ghost copy showing where it would land. Every move tests the
 * candidate pose by actually applying it, asking Board.IsValidPosition, and undoing it; the move
 * is applied for real only if the test passed. After each accepted move, ProjectGhost redraws the
 * ghost and lights the columns under the blocks. currentRot counts quarter turns from 0 to 3 and
 * selects the column of GameStandard.data used for kicks. A ghost is itself a Tetromino,
 * positioned through ProjectFrom.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tetromino : MonoBehaviour {

    public enum Direction { LEFT, RIGHT};
    public TetType tetType;

    /// <summary>
    /// pivot is the point rotations turn around, and centre is the point the spawner uses to align
    /// the piece in the preview and hold boxes.
    /// </summary>
    public Transform pivot, centre;

    public List<Block> blocks = new List<Block>();
    /// <summary>
    /// Each successful Rotate adds one and wraps 3 back to 0; ResetRot returns it to 0.
    /// </summary>
    int currentRot = 0;
    public bool intact = true;

    public SpriteRenderer bodySprite;

    Tetromino ghost;

    #region Transformation

    /// <summary>
    /// One bump upward is tolerated. If the spawn cell is blocked, the piece moves up a row and is
    /// checked again. If it is still blocked, it moves up once more, Lose is called and the loop
    /// stops; ProjectGhost runs afterwards either way.
    /// </summary>
    public void EnterPlay()
    {

        bool retry = false;

        ghost = GetGhost();

        transform.position = GameStandard.spawnPos;
        while (BounceUpIfBlocked())
        {

            
            if (!retry)
            {
                retry = true;
            }
            else
            {
                Debug.Log("Current Tet: Lose!");
                // Game Over!
                GameMain.instance.manager.Lose();
                break;

            }
        }

        ProjectGhost();
        
    }

    /// <summary>
    /// Moves the piece up one unit as a side effect whenever the current position is invalid.
    /// </summary>
    bool BounceUpIfBlocked()
    {
        if (!Board.IsValidPosition(this))
        {
            Debug.Log("Bouncing up!");
            Debug.Log(transform.position);
            transform.Translate(Vector2.up, Space.World);
            Debug.Log(transform.position);
            return true;
        }

        return false;
        
    }

    /// <summary>
    /// Returns false when the piece is resting on something; the caller decides whether to lock it.
    /// </summary>
    public bool Drop()
    {
        if (TryDrop())
        {
            
            transform.Translate(Vector2.down, Space.World);
            ProjectGhost();
            return true;
        }

        return false;
    }

    bool TryDrop()
    {
        transform.Translate(Vector2.down, Space.World);
        bool valid = Board.IsValidPosition(this);
        transform.Translate(Vector2.up, Space.World);

        return valid;
    }

    /// <summary>
    /// This is the opposite of TryDrop: true exactly when the cell one row below is blocked.
    /// </summary>
    public bool LockablePosition()
    {
        bool lockable = false;
        transform.Translate(Vector2.down, Space.World);
        if (!Board.IsValidPosition(this))
            lockable = true;
        transform.Translate(Vector2.up, Space.World);

        return lockable;
    }

    public bool Move(Direction dir)
    {
        Vector3 translation;
        if (dir == Direction.LEFT)
            translation = Vector3.left;
        else
            translation = Vector3.right;

        if (TryMove(translation))
        {
            transform.Translate(translation, Space.World);
            ProjectGhost();
            return true;
        }

        return false;
    }

    bool TryMove(Vector3 translation)
    {
        transform.Translate(translation, Space.World);
        bool valid = Board.IsValidPosition(this);
        transform.Translate(-translation, Space.World);

        return valid;
    }

    public bool Rotate()
    {
        bool rotated = false;

        
            rotated |= SRSRotate();

        if (rotated == true){
            ResetBlockRot();
            AudioController.instance.PlaySound(x => x.onRotate);
            ProjectGhost();
        }

        return rotated;
    }

    


    /// <summary>
    /// The plain rotation is tried first. On success, TryTestCases has already left the piece
    /// rotated and shifted by the kick, so only the state counter is advanced.
    /// </summary>
    bool SRSRotate()
    {
        float angle = -90.0f;

        if (TryRotate(angle))
        {
            transform.RotateAround(pivot.position, pivot.forward, angle);
            IncCurrentRot();
            return true;
        }

        if (TryTestCases(angle))
        {
            IncCurrentRot();
            return true;
        }

        else
            return false;
    }

    bool TryRotate(float angle)
    {
        transform.RotateAround(pivot.position, pivot.forward, angle);
        bool valid = Board.IsValidPosition(this);
        transform.RotateAround(pivot.position, pivot.forward, -angle);

        return valid;
    }

    /// <summary>
    /// rotationCase is the state before turning. From state 0, for example, the offsets [1,0],
    /// [2,0], [3,0] and [4,0] are tried in order, and the first valid one is kept. Each failed
    /// offset is undone before the next, so offsets do not add up.
    /// </summary>
    bool TryTestCases(float angle)
    {
        transform.RotateAround(pivot.position, pivot.forward, angle);

        int rotationCase = currentRot;

        Vector2[,] wallKick = (tetType == TetType.I) ? GameStandard.data.iTetData:GameStandard.data.TetData;

        for (int test = 1; test < 5; test++)
        {
            Vector2 displacement = wallKick[test, rotationCase];

            transform.Translate(displacement, Space.World);
            if (Board.IsValidPosition(this))
                return true;
            transform.Translate(-displacement, Space.World);
        }
        // All are blocked
        transform.RotateAround(pivot.position, pivot.forward, -angle);
        return false;
    }

    void IncCurrentRot()
    {
        currentRot = (currentRot + 1 == 4) ? 0 : currentRot + 1;
    }
    void DecCurrentRot()
    {
        currentRot = (currentRot - 1 < 0) ? 4 : currentRot - 1;
    }

    public void Set()
    {
        // Copies the blocks into the board at their current cells.
        Board.WriteToBoard(this);
    }

    public void ResetRot()
    {
        currentRot = 0;
        transform.rotation = Quaternion.identity;
    }

    void ResetBlockRot()
    {
        for (int i = 0; i < blocks.Count; i++)
             blocks[i].ResetRot();
    }

    #endregion

    #region Ghost

    Tetromino GetGhost()
    {
        return TetFactory.instance.GetGhost((int)tetType);
    }

    /// <summary>
    /// Collects the distinct rounded x of each block, so a piece spanning three columns lights
    /// three columns once each. The ghost may return itself to the factory inside ProjectFrom.
    /// </summary>
    void ProjectGhost()
    {
        ghost.ProjectFrom(transform.position, transform.rotation);

        Queue<int> shinedCols = new Queue<int>();

        foreach (Block b in blocks)
        {
            int col = Mathf.RoundToInt(b.transform.position.x);
            if (!shinedCols.Contains(col))
            {
                shinedCols.Enqueue(col);
            }
        }

        LightFactory.instance.ShineAt(shinedCols);
        


    }

    public void KillGhost()
    {
        TetFactory.instance.ReturnGhost(ghost);
    }

    /// <summary>
    /// Copies the piece's pose, steps one unit along z so the ghost sits at a different depth, and
    /// reactivates itself in case it was returned earlier. It then falls row by row while the next
    /// row is valid. If it cannot fall even one row, it goes back to the factory.
    /// </summary>
    void ProjectFrom(Vector3 pos, Quaternion rot)
    {
        transform.position = pos;
        transform.Translate(Vector3.forward);

        transform.rotation = rot;

        gameObject.SetActive(true);
       
        if (TryDrop())
        {
            do
            {
                transform.Translate(Vector2.down, Space.World);

            } while (TryDrop());

            
        }
        else
        {
            TetFactory.instance.ReturnGhost(this);
        }
        
    }

    #endregion

    #region Visibility

    public void Show()
    {
        bodySprite.enabled = true;
    }

    /// <summary>
    /// Besides hiding the body, this marks the piece and each of its blocks as no longer intact and
    /// shows the per-block heads.
    /// </summary>
    public void Hide()
    {
        bodySprite.enabled = false;
        intact = false;
        ShowHeads();
    }

    public void ShowHeads()
    {
        foreach (Block b in blocks)
        {
            b.Show();
            b.intact = false;
        }
    }
    /// <summary>
    /// Unlike ShowHeads, this leaves each block's intact flag unchanged.
    /// </summary>
    public void HideHeads()
    {
        foreach (Block b in blocks)
        {
            b.Hide();
        }
    }

    #endregion
}
