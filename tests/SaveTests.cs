/*
 * Checks that coins saved with true as the second argument survive a world reset and are read back
 * by a new SaveManager, while save.data never shows 48213 as plain text.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : TesteJogo {
    [Fact]
    public void MoedasGravadasVoltamDoSaveCriptografado() {
        new GameObject("SaveManager").AddComponent<SaveManager>();
        SaveManager.Instance.SalvarMoedas(48213, true);

        EngineHost.ResetWorld();
        new GameObject("SaveManager").AddComponent<SaveManager>();

        Assert.Equal(48213, SaveManager.Instance.GetMoedas());
        Assert.DoesNotContain("48213", File.ReadAllText(Path.Combine(dados, "save.data")));
    }
}
