/*
 * A GClient that records the offset rectangle and id given to create_obstacle.
 */
using UnityEngine;

public class GObstacle : GClient {
  SmoothMoves.Sprite tex;
  Rect offset = new Rect();
  
  void Awake()
  {
  }

  void Start()
  {
    
  }

  void Update()
  {
  }

  public void create_obstacle(string path, int idx, int xp, int yp, Rect off)
  {
    offset = off;
    idnr = idx;
  }
}
