using UnityEngine;

/// <summary>
/// 此类用于保存需要永久存储的本地数据。
/// </summary>

public class PublicGameData  {
  
}
