/*
 * A serializable description of a message to send: a target GameObject, a method name and a string
 * argument. Send delivers it with Unity's SendMessage.
 */
using UnityEngine;

[System.Serializable]
public class CallMethod {
  public  GameObject  target;
  public  string      methodName;
  public  string      stringParam;

  public CallMethod() {
  }

  public CallMethod(GameObject target, string methodName, string stringParam) {
    this.target      = target;
    this.methodName  = methodName;
    this.stringParam = stringParam;
  }

  /// <summary>
  /// 指定したメソッドを呼び出す
  /// </summary>
  public void Send() {
    // Sends the stored stringParam. The overload below lets a caller pass a different argument
    // instead.
    Send(stringParam);
  }

  /// <summary>
  /// 指定したメソッドを呼び出す
  /// </summary>
  /// <param name="stringParam">送信するメソッドの引数として渡す値</param>
  public void Send(string stringParam) {
    if (target != null) {
      // DontRequireReceiver means no error is raised when nothing on the target has a method by
      // that name.
      target.SendMessage(methodName, stringParam, SendMessageOptions.DontRequireReceiver);
    }
  }
}
