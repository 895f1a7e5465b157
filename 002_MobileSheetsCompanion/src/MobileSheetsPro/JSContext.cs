using System;
using System.IO;
using Jint;

namespace MobileSheetsPro;

/// <summary>
/// The script engine runtime AbcScripter opens around its contexts. Jint needs no shared runtime,
/// so this only marks the scope.
/// </summary>
public class JSRuntime : IDisposable
{
    public void Dispose()
    {
    }
}

/// <summary>
/// A script context over Jint. Scripts get load(path) to run another script file, readFile(path)
/// to read a text file and log(text) to append a line to the log file set by SetLogPathA, which is
/// where they write their output.
/// </summary>
public class JSContext : IDisposable
{
    private readonly Engine _engine;
    private string _logPath;

    public JSContext(JSRuntime runtime)
    {
        _engine = new Engine(options => options.TimeoutInterval(TimeSpan.FromMinutes(2)));
        _engine.SetValue("load", new Action<string>(path => _engine.Execute(System.IO.File.ReadAllText(path), path)));
        _engine.SetValue("readFile", new Func<string, string>(path => System.IO.File.ReadAllText(path)));
        _engine.SetValue("log", new Action<string>(Log));
    }

    public void SetLogPathA(string path)
    {
        _logPath = path;
    }

    public void Evaluate(string script, string name)
    {
        _engine.Execute(script, name);
    }

    private void Log(string text)
    {
        if (_logPath != null)
            System.IO.File.AppendAllText(_logPath, text + "\n");
    }

    public void Dispose()
    {
        _engine.Dispose();
    }
}
