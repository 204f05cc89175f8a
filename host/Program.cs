// The start: plays Unity's part. Registers the scenes and prefabs, loads MenuPrincipal, runs frames and reads
// commands from standard input (clicar, acao, esperar, tela, sair).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            bool sair = false;
            EngineHost.QuitRequested += () => sair = true;
            Jogo.Iniciar();
            var comandos = new BlockingCollection<string>();
            new Thread(() => {
                string linha;
                while ((linha = Console.ReadLine()) != null) comandos.Add(linha);
                comandos.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!sair && !comandos.IsCompleted) {
                if (comandos.TryTake(out string linha, (int)(EngineHost.PassoQuadro * 1000))) {
                    Console.WriteLine("> " + linha);
                    // As Unity does, an exception from the game's handlers is logged and play goes on.
                    try { sair = !Comandos.Executar(linha) || sair; } catch (Exception e) { Debug.LogException(e); }
                } else {
                    EngineHost.RunFrame();
                }
            }
            return 0;
        }
    }
}
