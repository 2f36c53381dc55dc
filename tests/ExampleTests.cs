/*
 * Starts a backend server on the test port that serves the users file shipped next to the tests.
 * It runs the Example assembly's entry point and captures everything it writes to the console. The
 * output must contain one expected line per feature exercised.
 */
using System;
using System.IO;
using Backend;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    // The example host runs the main menu and the game scene against the backend stand-in and its shipped users.
    [Fact]
    public void ExampleRunsMainMenuThenGameScene()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        using (BackendServer server = new BackendServer(TestSupport.BackendPort(), Path.Combine(AppContext.BaseDirectory, "users.json")))
        {
            server.Start();
            // Output is redirected only around the entry-point call and restored in finally, so a
            // run that throws still leaves later tests writing to the real console.
            Console.SetOut(output);
            try { System.Reflection.Assembly.Load("Example").EntryPoint.Invoke(null, null); }
            finally { Console.SetOut(console); }
        }
        string text = output.ToString();
        foreach (string line in new[] { "Logged in: level 2, hearts 3, bonus daily", "HEAD: mesh ProHeadMALE", "Daily bonus popup shown: True", "Trick popup: Back Flip",
            "Trick popup: Front Flip", "login popup shown: True", "Invite answered, UI input mask: -1", "menu music playing: False",
            "trails following the rider 1", "left behind True", "velocity (6.00, 0.00, 0.00)", "Block light yaw: 35", "Particles simulated 0.50 s" })
            Assert.Contains(line, text);
        // The run must also have asked the engine host to quit.
        Assert.True(EngineHost.hasQuit);
    }
}
