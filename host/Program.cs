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
                    sair = !Comandos.Executar(linha) || sair;
                } else {
                    EngineHost.RunFrame();
                }
            }
            return 0;
        }
    }
}
