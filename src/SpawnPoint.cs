using UnityEngine;

/// <summary>
/// 用来标记角色出生点的占位物
/// </summary>
public class SpawnPoint : MonoBehaviour {
}
