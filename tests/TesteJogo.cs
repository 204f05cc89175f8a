// Base of the tests: each starts from a fresh world with its own data folder (JOGO_DADOS); tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TesteJogo : IDisposable {
    protected readonly string dados = Path.Combine(Path.GetTempPath(), "jogo-teste-" + Guid.NewGuid().ToString("N"));

    protected TesteJogo() {
        Directory.CreateDirectory(dados);
        Environment.SetEnvironmentVariable("JOGO_DADOS", dados);
        EngineHost.ResetWorld();
    }

    public void Dispose() {
        EngineHost.ResetWorld();
        Directory.Delete(dados, true);
    }
}
