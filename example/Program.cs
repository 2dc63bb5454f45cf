// The example that plays the engine's part: it registers the game's scenes and plays them from commands.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
