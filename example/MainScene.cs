// The "MyLoadingScene" and "Main" scenes, built in code from the game's classes (placeholder; filled by its owner).
using System.IO;

public static class MainScene
{
    public static void BuildLoading() { }
    public static void Build() { }
    // `tap ROW COL`: touch the screen where the board cell at that row and column is.
    public static void Tap(int row, int col) { }
    // `show`: print the board.
    public static void Show(TextWriter o) { }
}
