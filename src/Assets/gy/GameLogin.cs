/*
 * Declares an empty class with no fields, methods or behavior.
 */
using Dalnero.Platform;

namespace Assets.gy
{
    class GameLogin
    {
        
    }
}
