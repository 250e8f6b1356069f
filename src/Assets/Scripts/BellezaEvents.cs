using UnityEngine;

/// <summary>
/// ゲーム内イベント
/// </summary>
public class BellezaEventList{}
