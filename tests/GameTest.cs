using System;
using System.IO;
using Xunit;

// The stand-ins hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Divided.Tests
{
    // Each test builds the game as the program does and catches what the stand-ins print.
    public unsafe class GameTest
    {
        internal GameManager    c_pGame;
        internal WorldManager   c_pWM;
        private StringWriter    c_pOut = new StringWriter();

        public GameTest()
        {
            // Slots must start empty; a file left by another test would show its title and change
            // what is restored.
            if (Directory.Exists("save"))
            {
                Directory.Delete("save", true);
            }
            // Set before Build so what building prints, such as the first song starting, is caught
            // too.
            Console.SetOut(c_pOut);
            c_pGame = Program.Build();
            c_pWM = Global.WM;
        }

        // What the given input lines, one frame each, printed.
        internal string Frames(params string[] pLines)
        {
            return Output(() => { foreach (string sLine in pLines) Program.Frame(c_pGame, sLine); });
        }

        internal string Output(Action pAction)
        {
            // Cleared first so each call returns only what its own action printed.
            c_pOut.GetStringBuilder().Clear();
            pAction();
            return c_pOut.ToString();
        }
    }
}
