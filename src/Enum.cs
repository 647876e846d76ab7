/// <summary>
/// Game state enums: the scene phase (puzzle, fighting, finished), the state that drives Monster
/// movement, and five block types.
/// </summary>
public enum GameSceneStats
{
    PUZZLE,
    FIGHTING,
    FINISHED
}

public enum MobStats
{
    IDLE,
    WALKING,
    FIGHTING

}

public enum MyBlockType
{
    TYPE_1,
    TYPE_2,
    TYPE_3,
    TYPE_4,
    TYPE_5
}
