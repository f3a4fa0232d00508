using System;
using System.IO;
using Galnovo;
using Xunit;

/// <summary>
/// Each test starts from the scene Program.CreateFirstScene builds, plus one frame, before the
/// tests reach ConsoleCommand.Instance.
/// </summary>
public class ConsoleTests : EngineTest
{
    public ConsoleTests()
    {
        Program.CreateFirstScene();
        UnityEngine.Engine.Frame();
    }

    [Fact]
    public void TypedLineSetsAVariableTheGameReads()
    {
        try
        {
            // Lines that set a variable print nothing. Only the bare name, which reads the value
            // back, writes a line, so the output holds exactly one entry.
            string[] output = Type("Log.GameState false", "Log.GameState", "AI Force Max Accel 0.5");
            Assert.False(GamePreferences.LogGameState.Value);
            Assert.Equal(0.5f, GamePreferences.AI_ForceAIMaxAccel.Value);
            Assert.Equal(new[] { "Log.GameState = False" }, output);
        }
        finally
        {
            // GamePreferences values are static and outlive this test, so both are put back to
            // true and 1 even when an assertion fails.
            Type("Log.GameState true", "AI Force Max Accel 1");
        }
    }

    [Fact]
    public void RegisteredCommandRunsWithItsParameters()
    {
        string received = null;
        ConsoleCommand.Instance.RegisterCommand("give", p => received = p.GetValue(1) + "x" + p.GetValue(2), "gives an item", "give sword 2");

        string[] help = Type("help");
        // The command was registered in lower case and is typed in upper case; the test expects it
        // to run anyway.
        Type("GIVE sword 2");

        Assert.Equal("swordx2", received);
        Assert.Contains("  give: gives an item (e.g. give sword 2)", help);
        // Passing register: false removes the command, so the same line afterwards writes just one
        // line.
        ConsoleCommand.Instance.RegisterCommand("give", null, register: false);
        Assert.Single(Type("give sword 2"));
    }

    [Fact]
    public void ErrorsWriteOneLineAndTheConsoleGoesOn()
    {
        ConsoleCommand.Instance.RegisterCommand("needs2", p => p.Check(2));
        ConsoleCommand.Instance.RegisterCommand("throws", p => throw new InvalidOperationException("boom"));

        // The three failing commands each write one error and the next line still runs. LOUD is
        // rejected, so the last read shows DEBUG unchanged.
        string[] output = Type("nosuch 1", "needs2 a", "throws", "Log.Verbosity LOUD", "Log.Verbosity");

        Assert.Equal(new[]
        {
            "Error: unknown command or variable \"nosuch\"",
            "Error: not enough parameters for command. Expected 2 found 1",
            "Error: throws: boom",
            "Error: invalid parameter (#1)",
            "Log.Verbosity = DEBUG",
        }, output);
    }

    // The console's answer to typed lines, as standard output shows it.
    internal static string[] Type(params string[] lines)
    {
        // Standard output is swapped for a buffer and put back in finally, so a throwing line
        // cannot leave other tests writing into it.
        TextWriter previous = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            foreach (string line in lines)
            {
                ConsoleCommand.Instance.ExecuteLine(line);
            }
        }
        finally
        {
            Console.SetOut(previous);
        }
        // RemoveEmptyEntries drops the piece after the trailing newline. For example, "a" +
        // NewLine + "b" + NewLine gives { "a", "b" }.
        return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }
}
