using UnityEngine;

/// <summary>
/// The five story characters' names in one language, as the story text and the inspector give them.
/// </summary>
[System.Serializable]
public struct NameSet {
    public string Inna;
    public string Lily;
    public string Tommy;
    public string Bob;
    public string Teacher;
}
