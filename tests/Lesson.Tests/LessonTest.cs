using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test opens a fresh scene with its own player data folder, and fails if a script threw during it.
/// </summary>
public abstract class LessonTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("lesson-test").FullName;

    protected LessonTest()
    {
        LessonScene.Open(dataPath);
    }

    public virtual void Dispose()
    {
        Exception[] thrown = Engine.Exceptions.ToArray();
        Engine.Reset();
        Assert.Empty(thrown);
    }
}
