// Base of the match tests: a map loaded as the menu's Jogar loads it (the chosen character in PlayerPrefs, offline), and
// what the tests do to it through the game's own code.
using System.Linq;
using EZObjectPools;
using Host;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public abstract class TestePartida : TesteJogo {
    protected GameObject jogador;

    // The tutorial is shown on a first match only: tests of other jobs start as a later match does.
    protected void CarregarMapa(int personagem, bool tutorialVisto = true, string mapa = "Cenario01") {
        Jogo.Registrar();
        PlayerPrefs.SetInt("personagemSelecionado", personagem);
        if (tutorialVisto) PlayerPrefs.SetInt("TutorialExibido", 1);
        PhotonNetwork.OfflineMode = true;
        Random.InitState(5);
        EngineHost.LoadScene(mapa);
        EngineHost.RunFrame();
        jogador = GameObject.FindGameObjectWithTag("Player");
    }

    protected static string Texto(string caminho) {
        return GameObject.Find(caminho).GetComponent<Text>().text;
    }

    // An enemy of that kind taken from InimigoManager's pool, as its spawn does, at a point relative to the player.
    protected VidaInimigo Inimigo(string tipo, Vector3 relativo) {
        EZObjectPool pool = Object.FindObjectsOfType<EZObjectPool>().First(p => p.PoolName == tipo);
        pool.TryGetNextObject(jogador.transform.position + relativo, Quaternion.identity, out GameObject go);
        return go.GetComponent<VidaInimigo>();
    }

    // The mouse over a point of the world, as the camera sees it.
    protected static Vector2 NaTela(Vector3 ponto) {
        return Camera.main.WorldToScreenPoint(ponto);
    }

    protected static void Acao(string nome, Vector2? valor = null, string dispositivo = null) {
        Comandos.Acao(nome, valor, dispositivo);
        EngineHost.RunFrame();
    }
}
