/*
 * Spawns an effect on a client's position, 2 units further along negative z, and plays a sound.
 * When its animation fires Sound1 it deals 2.5 times the stored attack, rounded (40 gives 100),
 * and shakes the camera. EndAnimation sets life to -1, so the next Update destroys it.
 */
using UnityEngine;

public class GMeteo : GObject {
  GClient target;
	Vector2 velocity;
  int m_atkpoint;

  void Awake()
  {
    mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
  }

  void Start()
  {
  }

  void OnDisable()
  {
  }

  public void create_meteo(string path, int idx, int xp, int yp, GClient etarget, int atkPoint)
  {
    target = etarget;
    m_atkpoint = atkPoint;
    idnr = idx;
    Vector3 pos = etarget.transform.localPosition;
    pos.z -= 2;
    transform.localPosition = pos;
    GameRuns.GetRuns().play_wave("bossattack");
  }

  void Update()
  {
    if (life < 0) {
      life = 0;
      Object.DestroyImmediate(gameObject);
    }
  }

  public override void userTriggerEvent(SmoothMoves.UserTriggerEvent evt)
  {
    if (evt.tag == "Sound1") {
      target.setDamagePointWithPoint(Mathf.RoundToInt(m_atkpoint * 2.5f));
      GameRuns.GetRuns().RunCameraShake(1);
    }
    else if (evt.tag == "EndAnimation") {
      life = -1;
    }
  }
}
