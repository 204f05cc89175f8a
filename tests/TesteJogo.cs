// Base of the tests: each starts from a fresh world with its own data folder (JOGO_DADOS); tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TesteJogo : IDisposable {
    protected readonly string dados = Path.Combine(Path.GetTempPath(), "jogo-teste-" + Guid.NewGuid().ToString("N"));

    protected TesteJogo() {
        Directory.CreateDirectory(dados);
        Environment.SetEnvironmentVariable("JOGO_DADOS", dados);
        EngineHost.ResetWorld();
    }

    // Starts the game as the host does: the scenes registered and MenuPrincipal loaded.
    protected static MenuPrincipal CarregarMenu() {
        Host.Jogo.Registrar();
        EngineHost.LoadScene("MenuPrincipal");
        EngineHost.RunSeconds(1);
        return UnityEngine.Object.FindObjectOfType<MenuPrincipal>();
    }

    protected static Text Rotulo(string chave) {
        return UnityEngine.Object.FindObjectsOfType<IdiomaText>().First(t => t.KEY == chave).GetComponent<Text>();
    }

    protected static void Clicar(string nome) {
        Assert.True(Host.Comandos.Clicar(nome), nome);
        EngineHost.RunSeconds(0.5f);
    }

    public void Dispose() {
        EngineHost.ResetWorld();
        Directory.Delete(dados, true);
    }
}
