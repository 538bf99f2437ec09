/// <summary>
/// Three game phases; a default GameState is GameReady, its zero value.
/// </summary>
public enum GameState
{
 GameReady,
 Playing,
 GameOver
}
