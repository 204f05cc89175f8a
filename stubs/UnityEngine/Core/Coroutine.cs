// Stand-in for Unity's coroutines: Coroutine and the yield instructions the game waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction {
        internal readonly float segundos;
        public WaitForSeconds(float seconds) { segundos = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction {
        readonly float ate;
        public WaitForSecondsRealtime(float time) { ate = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < ate; } }
    }
    public class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> condicao;
        public WaitUntil(Func<bool> predicate) { condicao = predicate; }
        public override bool keepWaiting { get { return !condicao(); } }
    }
    public class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> condicao;
        public WaitWhile(Func<bool> predicate) { condicao = predicate; }
        public override bool keepWaiting { get { return condicao(); } }
    }

    public sealed class Coroutine : YieldInstruction {
        readonly MonoBehaviour dono;
        readonly Stack<IEnumerator> pilha = new Stack<IEnumerator>();
        internal readonly IEnumerator raiz;
        internal readonly string metodo;
        internal bool terminada;
        object espera;
        float ate;
        int quadro;

        internal Coroutine(MonoBehaviour dono, IEnumerator rotina) {
            this.dono = dono;
            raiz = rotina;
            metodo = Mensagens.NomeDoMetodo(rotina);
            pilha.Push(rotina);
        }

        internal void Parar() { terminada = true; dono.rotinas.Remove(this); }

        // Fase 0: frame update; 1: end of frame.
        internal bool Pronta(int fase) {
            if (terminada) return false;
            switch (espera) {
                case WaitForEndOfFrame _: return fase == 1;
                case WaitForSeconds _: return fase == 0 && Time.time >= ate;
                case Coroutine c: return fase == 0 && c.terminada;
                case AsyncOperation op: return fase == 0 && op.isDone;
                default: return fase == 0 && Time.frameCount > quadro;
            }
        }

        internal void Avancar() {
            while (!terminada) {
                IEnumerator topo = pilha.Peek();
                bool continua;
                try { continua = topo.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Parar(); return; }
                if (terminada) return;
                if (!continua) {
                    pilha.Pop();
                    if (pilha.Count == 0) { Parar(); return; }
                    continue;
                }
                object y = topo.Current;
                if (y is IEnumerator filho) { pilha.Push(filho); continue; }
                espera = y;
                quadro = Time.frameCount;
                if (y is WaitForSeconds w) ate = Time.time + w.segundos;
                return;
            }
        }
    }
}
