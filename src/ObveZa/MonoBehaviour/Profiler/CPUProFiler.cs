using UnityEngine;
using System.Diagnostics;

using Debug = UnityEngine.Debug;      // 曖昧さ回避

namespace ObveZa.MonoBehaviour.Profiler
{
	/// <summary>
	/// デリゲート。。
	/// </summary>
	internal delegate string DrawScreen();
}
