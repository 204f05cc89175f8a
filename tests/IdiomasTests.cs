using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class IdiomasTests : TestePartida {
    // Each language, picked and the game started again, loads every key of the English strings (translated, not the
    // English text), and as many loading tips (menu) and pigeon lines (match) as the English files hold.
    [Fact]
    public void CadaIdiomaCarregaTodasAsChavesAsDicasEAsFalasDaPomba() {
        string[] Linhas(string arquivo) => File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, arquivo));
        FieldInfo sentencas = typeof(DialogoManager).GetField("sentencas", BindingFlags.NonPublic | BindingFlags.Instance);
        void Falas(DialogoManager dialogo, string arquivo) {
            var lidas = (List<Sentenca>)sentencas.GetValue(dialogo);
            Assert.Equal(Linhas(arquivo).Length, lidas.Count);
            Assert.All(lidas, s => Assert.NotEmpty(s.texto));
        }
        foreach (GameLanguage idioma in Enum.GetValues<GameLanguage>()) {
            PlayerPrefs.SetInt("opcoesIdioma", (int)idioma);
            EngineHost.ResetWorld();
            MenuPrincipal menu = CarregarMenu();
            foreach (string linha in Linhas("Strings.en-US.csv"))
                Assert.DoesNotContain(Idioma.Instance.GetText(linha.Split(';')[0]), new[] { "", "Missing translation", "Class not loaded!" });
            Assert.Equal(idioma == GameLanguage.English, Idioma.Instance.GetText("MENU_JOGAR") == "Play");
            menu.carregandoDisplay.SetActive(true);
            EngineHost.RunFrames(2);
            Falas(menu.dialogosCarregando[0], "LOADING_DICAS.en-US.csv");
            CarregarMapa(0);
            Falas(GameObject.Find("PombaFalante").GetComponent<DialogoManager>(), "DIALOGO_POMBA.en-US.csv");
        }
    }

    // A language file and a dialog file saved with Windows line endings and a blank last line load as the plain ones.
    [Fact]
    public void ArquivosComFinaisDeLinhaDoWindowsCarregam() {
        string[] arquivos = { "Strings.en-US.csv", "LOADING_DICAS.en-US.csv" };
        arquivos = arquivos.Select(a => Path.Combine(Application.streamingAssetsPath, a)).ToArray();
        string[] originais = arquivos.Select(File.ReadAllText).ToArray();
        try {
            for (int i = 0; i < arquivos.Length; i++) File.WriteAllText(arquivos[i], originais[i].Replace("\n", "\r\n") + "\r\n");
            MenuPrincipal menu = CarregarMenu();
            menu.carregandoDisplay.SetActive(true);
            EngineHost.RunFrames(2);
            Assert.Equal("Play", Rotulo("MENU_JOGAR").text);
            Assert.StartsWith("Tip:", menu.dialogosCarregando[0].textoDialogo.text);
        } finally {
            for (int i = 0; i < arquivos.Length; i++) File.WriteAllText(arquivos[i], originais[i]);
        }
    }
}
