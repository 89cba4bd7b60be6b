/*
 * Makes a transform "breathe": each axis of local position, scale and Euler rotation swings as a
 * sine wave around the value it had at Start. Start captures those base values and picks one
 * delegate per axis, either the sine function or a pass-through that leaves the axis alone when
 * its speed is zero. The Update delegate starts in a waiting phase when startTime is non-zero, and
 * switches itself to the motion phase once enough time has passed. All nine axes share one phase
 * value, so they stay in step.
 */
using UnityEngine;
using System;

public class BreathMove : MonoBehaviour {
  /// <summary>
  /// Seconds to wait before motion starts. Any non-zero value selects the waiting phase, and a
  /// negative value ends that phase on the first frame.
  /// </summary>
  public  float    startTime;

  public  Vector3  posMoveRadius;
  public  Vector3  posMoveSpeed;
 
  public  Vector3  sclMoveRadius;
  public  Vector3  sclMoveSpeed;
   
  public  Vector3  rotMoveRadius;
  public  Vector3  rotMoveSpeed;

  /// <summary>
  /// Base values are read once in Start. Every moving axis is recomputed from them each frame, so
  /// outside changes to those axes are overwritten.
  /// </summary>
  private Vector3  posDef;
  private Vector3  sclDef;
  private Vector3  rotDef;

  private float    curve;

  private float    timer;
  private Vector3  tempVec;

  /// <summary>
  /// Holds UpdateTime or UpdateMove. UpdateTime replaces itself with UpdateMove, so the swap
  /// happens only once.
  /// </summary>
  private Action                       update;

  private Func<float, float, float, float, float>
                                       updatePosX;
  private Func<float, float, float, float, float>
                                       updatePosY;
  private Func<float, float, float, float, float>
                                       updatePosZ;

  private Func<float, float, float, float, float>
                                       updateSclX;
  private Func<float, float, float, float, float>
                                       updateSclY;
  private Func<float, float, float, float, float>
                                       updateSclZ;

  private Func<float, float, float, float, float>
                                       updateRotX;
  private Func<float, float, float, float, float>
                                       updateRotY;
  private Func<float, float, float, float, float>
                                       updateRotZ;


  void Start() {
    posDef = transform.localPosition;
    sclDef = transform.localScale;
    rotDef = transform.localEulerAngles;

    if (startTime != 0.0f) {
      update = UpdateTime;

    } else {
      update = UpdateMove;
    }

    // A zero speed would give sin(0) = 0 and pin the axis to its base value. The pass-through
    // instead leaves that axis free for other code to move.
    if (posMoveSpeed.x != 0.0f) {
      updatePosX = UpdateValue;
    
    } else {
      updatePosX = UpdateValueDummy;
    }

    if (posMoveSpeed.y != 0.0f) {
      updatePosY = UpdateValue;

    } else {
      updatePosY = UpdateValueDummy;
    }

    if (posMoveSpeed.z != 0.0f) {
      updatePosZ = UpdateValue;

    } else {
      updatePosZ = UpdateValueDummy;
    }

    if (sclMoveSpeed.x != 0.0f) {
      updateSclX = UpdateValue;
    
    } else {
      updateSclX = UpdateValueDummy;
    }

    if (sclMoveSpeed.y != 0.0f) {
      updateSclY = UpdateValue;

    } else {
      updateSclY = UpdateValueDummy;
    }

    if (sclMoveSpeed.z != 0.0f) {
      updateSclZ = UpdateValue;

    } else {
      updateSclZ = UpdateValueDummy;
    }

    if (rotMoveSpeed.x != 0.0f) {
      updateRotX = UpdateValue;
    
    } else {
      updateRotX = UpdateValueDummy;
    }

    if (rotMoveSpeed.y != 0.0f) {
      updateRotY = UpdateValue;

    } else {
      updateRotY = UpdateValueDummy;
    }

    if (rotMoveSpeed.z != 0.0f) {
      updateRotZ = UpdateValue;

    } else {
      updateRotZ = UpdateValueDummy;
    }
  }
  
  void Update() {
    update();
  }

  void UpdateTime() {
    timer += Time.deltaTime;

    if (timer >= startTime) {
      update = UpdateMove;
    }
  }

  void UpdateMove() {
    // curve grows by elapsed seconds without wrapping, so a wave of any speed runs on smoothly.
    curve += Time.deltaTime;

    tempVec = transform.localPosition;
    // Example: posDef.y = 1, radius 0.5, speed 2, curve 0.785 gives sin(1.57) ≈ 1, so y = 1.5.
    // Speed is in radians per second, so speed 2 repeats about every 3.14 s.
    tempVec.x = updatePosX(tempVec.x, posDef.x, posMoveRadius.x, posMoveSpeed.x);
    tempVec.y = updatePosY(tempVec.y, posDef.y, posMoveRadius.y, posMoveSpeed.y);
    tempVec.z = updatePosZ(tempVec.z, posDef.z, posMoveRadius.z, posMoveSpeed.z);
    transform.localPosition = tempVec;

    tempVec = transform.localScale;
    tempVec.x = updateSclX(tempVec.x, sclDef.x, sclMoveRadius.x, sclMoveSpeed.x);
    tempVec.y = updateSclY(tempVec.y, sclDef.y, sclMoveRadius.y, sclMoveSpeed.y);
    tempVec.z = updateSclZ(tempVec.z, sclDef.z, sclMoveRadius.z, sclMoveSpeed.z);
    transform.localScale = tempVec;

    // Axes that use the pass-through write back the angle exactly as it was read. Moving axes
    // ignore the read value and start again from rotDef.
    tempVec = transform.localEulerAngles;
    tempVec.x = updateRotX(tempVec.x, rotDef.x, rotMoveRadius.x, rotMoveSpeed.x);
    tempVec.y = updateRotY(tempVec.y, rotDef.y, rotMoveRadius.y, rotMoveSpeed.y);
    tempVec.z = updateRotZ(tempVec.z, rotDef.z, rotMoveRadius.z, rotMoveSpeed.z);
    transform.localEulerAngles = tempVec;
  }
  
  /// <summary>
  /// floatValue is not used here. The result depends only on the shared curve and this axis's base,
  /// radius and speed.
  /// </summary>
  float UpdateValue(float floatValue, float defValue, float radius, float speed) {
    float value = Mathf.Sin(curve * speed);

    return defValue + (value * radius);
  }

  /// <summary>
  /// Returns the current value unchanged, so a zero-speed axis is never touched by this component.
  /// </summary>
  float UpdateValueDummy(float floatValue, float defValue, float radius, float speed) {
    return floatValue;
  }
}
