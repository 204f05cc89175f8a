/*
 * Extends the staff with a ring of orbiting spheres that follow the player and fire alongside it.
 * Init detaches the ring onto the player's hierarchy and caches its children, and FixedUpdate
 * spins it and keeps it above the player. A normal attack fires from the staff plus every active
 * sphere. Each special activates one more sphere until all are active, and only then does it fire
 * special projectiles from the staff and every sphere. The enable and destroy hooks manage the
 * detached ring alongside the weapon.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class CajadoEsferas : Cajado
{
    [Header("Cajado Esferas")]
    public Transform pivotEsferas;
    Vector3 offsetEsferas;

    Transform [] esferas;

    public override void Init()
    {
        base.Init();
        // Keeps the combined height of the pivot and its parent, so the ring sits at the same
        // height above the player after it is reparented.
        offsetEsferas = new Vector3(0f, pivotEsferas.parent.localPosition.y + pivotEsferas.localPosition.y);
        // Reparented to the animator's parent and reset to identity rotation, so the ring no
        // longer follows the weapon's aim.
        pivotEsferas.SetParent(anim.transform.parent);
        pivotEsferas.rotation = Quaternion.identity;
        esferas = new Transform[pivotEsferas.childCount];
        for (int i = 0; i < esferas.Length; i++)
        {
            esferas[i] = pivotEsferas.GetChild(i);
        }
    }

    void FixedUpdate()
    {
        if (GameManager.JogoPausado || !initiated)
            return;
        GirarEsferas();
    }

    void GirarEsferas()
    {
        // Spins at 120 degrees per second around world up; Time.deltaTime gives the fixed step
        // inside FixedUpdate.
        pivotEsferas.Rotate(Vector3.up * 120 * Time.deltaTime, Space.World);
        pivotEsferas.position = transformJogador.position + offsetEsferas;   
    }

    public override void Atacar()
    {
        // The base call already sends the staff's own projectile. This part adds one projectile
        // per active sphere, along that sphere's facing.
        base.Atacar();

        List<Vector3> posicoes = new List<Vector3>();
        List<Vector3> direcoes = new List<Vector3>();
        for (int i = 0; i < esferas.Length; i++)
        {
            if (esferas[i].gameObject.activeInHierarchy)
            {
                posicoes.Add(esferas[i].position);
                direcoes.Add(esferas[i].forward);
            }
        }

        if (PhotonNetwork.OfflineMode)
            LancarMagiaEsferas(posicoes.ToArray(), direcoes.ToArray(), false);
        else
            photonView.RPC("LancarMagiaEsferas", RpcTarget.All, posicoes.ToArray(), direcoes.ToArray(), false);
    }

    [PunRPC]
    void LancarMagiaEsferas(Vector3[] posicoes, Vector3[] direcoes, bool especial)
    {
        // Uses the special or normal prefab for every sphere, each tagged with the same damage and
        // owner as the staff shot.
        GameObject magiaObj = especial ? magiaEspecialProjetil : magiaProjetil;
        for(int i = 0; i < posicoes.Length; i++)
        {
            Quaternion rotacao = Quaternion.LookRotation(direcoes[i]);

            GameObject projetil = Instantiate(magiaObj, posicoes[i], rotacao);
            projetil.GetComponent<Projetil>().SetDano(dano, anim.transform, identificador.IdJogador);
        }
    }

    public override void Especial()
    {
        estaAtacando = true;
        ativarEspecial = false;
        int indiceEs = -1;
        for (int i = 0; i < esferas.Length; i++)
        {
            // Only the first inactive sphere is activated, so each special adds at most one sphere
            // and fires nothing.
            if (!esferas[i].gameObject.activeInHierarchy)
            {
                indiceEs = i;

                if (PhotonNetwork.OfflineMode)
                    AtivarEsfera(i);
                else
                    photonView.RPC("AtivarEsfera", RpcTarget.All, i);
                break;
            }
        }
        // Reached only when every sphere was already active.
        if(indiceEs == -1)
        {
            Vector3 posicaoAtaque = usingJoystick ? transform.position + offsetJoytick : transform.position;

            // Unlike Atacar, this uses every sphere without checking whether it is active, since
            // all are active in this branch.
            Vector3[] posicoes = new Vector3[esferas.Length];
            Vector3[] direcoes = new Vector3[esferas.Length];

            for (int i = 0; i < esferas.Length; i++)
            {
                posicoes[i] = esferas[i].position;
                direcoes[i] = esferas[i].forward;
            }
            if (PhotonNetwork.OfflineMode)
            {
                LancarMagia(true, posicaoAtaque, ataqueRay.direction);
                LancarMagiaEsferas(posicoes, direcoes, true);
            }
            else
            {
                photonView.RPC("LancarMagia", RpcTarget.All, true, posicaoAtaque, ataqueRay.direction);
                photonView.RPC("LancarMagiaEsferas", RpcTarget.All, posicoes, direcoes, true);
            }
        }
        estaAtacando = false;
    }

    [PunRPC]
    void AtivarEsfera(int index)
    {
        // Plays the activation sound at the sphere's position on every client before showing it.
        SoundManager.Instance.PlaySFXAt(87, esferas[index].transform.position, clipVolume, 1f, 0.05f, 1f, 2f);
        esferas[index].gameObject.SetActive(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The ring is no longer a child of the weapon, so it has to be shown and hidden by hand.
        pivotEsferas.gameObject.SetActive(true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        pivotEsferas.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The detached ring would outlive the weapon, so it is destroyed explicitly.
        Destroy(pivotEsferas.gameObject);
    }
}
