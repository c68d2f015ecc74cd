/*
 * Base component for game objects: it holds the bone animation, id, kind, life and flag fields,
 * plus effect-kind constants, tile snapping and depth-by-y helpers.
 */
using UnityEngine;

public class GObject : MonoBehaviour {
  public const int EF_ANIMATE = 150000;
  public const int EF_SOUND = 150001;
  public const int EF_UIANIMATE = 150002;
  
  public SmoothMoves.BoneAnimation mAnim;
  public int idnr;
  public int kind;
  public int action;
  public float life;
	public uint flag;
	public Vector2 wsortpos = Vector2.zero;
  void Awake()
  {
  }
  
  void Start () {
    
  }

  public Vector3 getWPosition()
  {
    // With 32-wide tiles, x 70 snaps to 64 and x -10 snaps to -32, because FloorToInt rounds
    // toward negative infinity.
    int width = GStage.Instance.GetTileWidth();
    // The position snapped down to the tile grid.
    return new Vector3(Mathf.FloorToInt(transform.localPosition.x / width) * width, Mathf.FloorToInt(transform.localPosition.y / width) * width, transform.localPosition.z);
  }

  public virtual void userTriggerEvent(SmoothMoves.UserTriggerEvent evt)
  {
    
  }

  public static void SetObjectZPosition(GameObject go)
  {
    Vector3 vpos = go.transform.localPosition;
    // Depth follows y, so y -824 gives z -8.24.
    vpos.z = vpos.y / 100;
    go.transform.localPosition = vpos;
  }
}
