// Estado do tabuleiro: aparecendo, jogando, completado (esperando terminar), completado, nao completado
public enum BoardStatus
{
    bsShowing,
    bsPlaying,
    bsCompletedWaitFinish,
    bsCompleted,
    bsNotCompleted
}

// Efeito usado para mostrar e fechar um dialogo
public enum ShowDialogEffect
{
    Fade,
    Move
}

// Para onde aponta a seta de dica
public enum HintArrowDirection
{
    Left,
    Right,
    Up,
    Down
}

// Dificuldade do player; guardada como numero no save.sav (Casual 0, Expert 1)
public enum Difficulty
{
    Casual = 0,
    Expert = 1
}

// Modo de jogo: sem limite, limite de movimentos ou limite de tempo
public enum GameMode
{
    gmRelaxed,
    gmChallenge,
    gmTimed
}

// Um objetivo do nivel ou um item do nivel
public enum ObjectiveType
{
    Objetive,
    LevelItem
}

// Informacao do player mostrada no label
public enum PlayerLabelInfo
{
    Level,
    LevelFormatted,
    Score,
    Gold
}

// Direcao do foguete do power-up 3
public enum RockectDirection
{
    Up,
    Down,
    Left,
    Right
}
