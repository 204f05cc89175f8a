// Stand-in for Steamworks.NET's SteamAPI and callback plumbing: results wait in a queue until RunCallbacks hands them out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks {
    public struct SteamAPICall_t { public ulong m_SteamAPICall; }

    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }

    public static class SteamAPI {
        public static bool Init() {
            if (SteamStandIn.InitFails) {
                Debug.LogWarning("[Steamworks] SteamAPI.Init failed: Steam is not running.");
                return false;
            }
            SteamStandIn.running = true;
            Debug.Log("[Steamworks] Signed in as " + SteamStandIn.LocalName);
            return true;
        }

        public static void RunCallbacks() {
            if (!SteamStandIn.running) return;
            var prontos = SteamStandIn.fila.ToArray();
            SteamStandIn.fila.Clear();
            foreach (var (call, dado) in prontos) {
                if (call != 0 && SteamStandIn.aguardando.Remove(call, out Action<object> resultado)) resultado(dado);
                foreach (var (tipo, ouvinte) in SteamStandIn.ouvintes.ToArray())
                    if (tipo == dado.GetType()) ouvinte(dado);
            }
        }

        // Pending results and registered callbacks end with the session; the server-side data stays.
        public static void Shutdown() {
            SteamStandIn.running = false;
            SteamStandIn.statsCarregados = false;
            SteamStandIn.fila.Clear();
            SteamStandIn.aguardando.Clear();
            SteamStandIn.ouvintes.Clear();
        }
    }

    public sealed class CallResult<T> {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate func;
        ulong call;

        public static CallResult<T> Create(APIDispatchDelegate func) => new CallResult<T> { func = func };

        // A new Set replaces the call this result was waiting for.
        public void Set(SteamAPICall_t hAPICall) {
            ulong h = call = hAPICall.m_SteamAPICall;
            // Always reports bIOFailure as false, where Steam passes true when the call failed at
            // the IO level.
            SteamStandIn.aguardando[h] = dado => { if (call == h) func((T)dado, false); };
        }
    }

    public sealed class Callback<T> {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func) {
            SteamStandIn.ouvintes.Add((typeof(T), dado => func((T)dado)));
            return new Callback<T>();
        }
    }
}
