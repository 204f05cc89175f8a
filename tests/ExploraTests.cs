using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ExploraTests : TestePartida {
    readonly ITestOutputHelper o;
    public ExploraTests(ITestOutputHelper o) { this.o = o; }
    [Theory, InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(6), InlineData(7)]
    public void Cap(int seed) {
        CarregarMapa(0);
        jogador.GetComponent<Inventario>().SetNovaArma(Host.Cenas.Armas()["ARMAMENTO_PIPOCA"], true);
        jogador.GetComponent<VidaJogador>().AumentarVida(100);
        Vector3 grama = GameObject.Find("Grama").transform.position;
        for (int i = 0; i < 100 && !BattleScene.Instance.BattleStarted; i++) { jogador.transform.position = grama + new Vector3(i % 2 == 0 ? -1.5f : 1.5f, 0, 0); EngineHost.RunFrames(2); }
        EngineHost.RunSeconds(8);
        Random.InitState(seed);
        for (int i = 0; i < 3; i++) { Host.Comandos.Clicar("BatalhaAtacar"); EngineHost.RunSeconds(6); }
        for (int i = 0; i < 4; i++) { Host.Comandos.Clicar("BatalhaPipoca"); EngineHost.RunSeconds(7.5f); o.WriteLine(seed + " " + BattleScene.Instance.textBattleMsg.text); EngineHost.RunSeconds(4.5f); }
    }
}
