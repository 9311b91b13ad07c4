/// <summary>
/// The game mode a cheat code can pick; the first value is ordinary play.
/// </summary>
public enum BubsyMode {
    Normal,
    BubsyLand,
    Cyberworld,
    gremlin,
}
