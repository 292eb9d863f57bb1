using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Collections.Generic;

public class GameStandard : MonoBehaviour {
    public static int maxSavedPendingData = 50;

    public static string skinName = String.Empty;
    public static string newSkinName = String.Empty;

    public static float lightY = 9.5f;
    public static float lightZ = 0.0f;

    public static float countdown = 2.39f;
    public static Vector3 spawnPos = new Vector3(4.0f, 18.0f, 0.0f);


    static string dataPath;
    public static WallKickData data;

    public static float initialFramesPerDrop = 48, lockTimer = 0.5f, entryDelayFrames = 10, softDropGravity = 0.3f, DASFrames = 16, ASFrames = 6, lineClearDelayFrames = 17;


    // ================================
    // Game Mode 
    // ================================
    public static int previewPieces = 3;
    public static bool wallKick = true, holdPiece = true, ghostPiece = true;


    // ================================
    // Store 
    // ================================
    public static float baseMultiplier = 1.5f;
    public static float multiplierIncrement = 0.1f;
    public static int pointsPerCoin = 5000;
    public static int networkRequestTimeout = 6; //second
    public static float cancelButtonShowDelay = 4f;//second
    /// <summary>
    /// Because these fields are static, every GameStandard that awakes puts the mode flags back to
    /// their defaults and reloads data, discarding any changes made since the last load.
    /// </summary>
    void Awake()
    {
        dataPath = Application.streamingAssetsPath + "/data/";

        SetStandard();
        ReadData();
        

    }

    /// <summary>
    /// The static fields keep their values between scene loads, so these assignments restore the
    /// defaults that the field initializers gave at start-up.
    /// </summary>
    void SetStandard()
    {
        previewPieces = 3;
        wallKick = true;
        holdPiece = true;
        ghostPiece = true;
    }

    void ReadData()
    {
        // Resources.Load returns null when the asset is absent, and only SerializationException is
        // caught below, so that failure or any other exception leaves Awake.
        TextAsset binaryAsset = Resources.Load<TextAsset>("data/data");

        Stream binaryStream = new MemoryStream(binaryAsset.bytes);

        try
        {
            BinaryFormatter formatter = new BinaryFormatter();

            // Deserialize builds the object through WallKickData's protected constructor. If it
            // throws, data keeps its previous value, which is null on the first load, and
            // Tetromino's wall-kick lookup reads this field.
            GameStandard.data = (WallKickData)formatter.Deserialize(binaryStream);

        }
        catch (SerializationException e)
        {
            Debug.Log(e);
        }
        finally
        {
            // This runs after success and failure alike, so the memory stream is closed either
            // way.
            binaryStream.Close();
        }

    }
}


[Serializable]
public class WallKickData : ISerializable
{
    /// <summary>
    /// Indexed as [test, rotation state]: rows 1 to 4 are the kick offsets tried in order, and
    /// columns 0 to 3 are the state before rotating. The kick lookup never reads row 0.
    /// </summary>
    public Vector2[,] TetData = new Vector2[5, 4];
    public Vector2[,] iTetData = new Vector2[5, 4];

    public WallKickData()
    {

    }

    /// <summary>
    /// The loops are bounded by this object's own 5×4 arrays, so the stored arrays must be at least
    /// that large or indexing throws. Each assignment relies on SimpleVector2 converting to
    /// Vector2.
    /// </summary>
    protected WallKickData(SerializationInfo info, StreamingContext context)
    {
        SimpleVector2[,] TetDataSer = (SimpleVector2[,])info.GetValue("TetData", typeof(SimpleVector2[,]));

        for (int i = 0; i < TetData.GetLength(0); i++)
        {
            for (int j = 0; j < TetData.GetLength(1); j++)
            {
                TetData[i, j] = TetDataSer[i, j];
            }
        }

        SimpleVector2[,] iTetDataSer = (SimpleVector2[,])info.GetValue("iTetData",typeof(SimpleVector2[,]));

        for (int i = 0; i < iTetData.GetLength(0); i++)
        {
            for (int j = 0; j < iTetData.GetLength(1); j++)
            {
                iTetData[i, j] = iTetDataSer[i, j];
            }
        }
    }

    /// <summary>
    /// The keys "TetData" and "iTetData" must match the ones the protected constructor reads back.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        SimpleVector2[,] TetDataSer = new SimpleVector2[5, 4];

        for (int i = 0; i < TetData.GetLength(0); i++)
        {
            for (int j = 0; j < TetData.GetLength(1); j++)
            {
                TetDataSer[i, j] = TetData[i, j].toSV2();
            }
        }
        info.AddValue("TetData", TetDataSer);

        SimpleVector2[,] iTetDataSer = new SimpleVector2[5, 4];

        for (int i = 0; i < iTetData.GetLength(0); i++)
        {
            for (int j = 0; j < iTetData.GetLength(1); j++)
            {
                iTetDataSer[i, j] = iTetData[i, j].toSV2();
            }
        }
        info.AddValue("iTetData", iTetDataSer);
    }
}

public static class Vector2Extension
{
    public static SimpleVector2 toSV2(this Vector2 v)
    {
        return new SimpleVector2(v.x, v.y);
    }
}
public class WallKickEntry
{
    public int rotCase;
    public List<Vector2> test;
}
