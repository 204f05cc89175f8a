// Stand-in for DOTween (DG.Tweening) tweens and sequences: they run over the host's frames (scaled time, or unscaled with SetUpdate(true)), eased, looped, with callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();
    /// <summary>
    /// Only seven of DOTween's eases exist here. DOTween's Ease enum also has others, such as
    /// InQuad, InOutSine and the Elastic eases.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, OutQuad, InBack, OutBack, OutBounce }

    public abstract class Tween {
        internal float duracao, tempo;
        internal int loops = 1, loopAtual = -1;
        internal bool concluido, morto, emSequencia, independente;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curva;
        internal TweenCallback onComplete;

        protected Tween() { DOTween.Registrar(this); }

        internal float Total => loops < 0 ? float.PositiveInfinity : duracao * loops;

        /// <summary>
        /// DOTween's Kill takes an optional complete flag that first jumps the tween to its end.
        /// This Kill takes no argument and leaves the target where it is. The tween is then dropped
        /// on the next update.
        /// </summary>
        public void Kill() { morto = true; }

        // Puts the tween at time t from its start, over its loops; a new loop first ends the last one and rewinds.
        internal void Ir(float t) {
            if (concluido || morto) return;
            bool fim = t >= Total;
            int loop = fim || duracao <= 0 ? Math.Max(loops - 1, 0) : (int)(t / duracao);
            if (loopAtual >= 0 && loop > loopAtual) { Aplicar(duracao); Rebobinar(); }
            loopAtual = loop;
            Aplicar(fim ? duracao : t - loop * duracao);
            if (fim && !morto) { concluido = true; onComplete?.Invoke(); }
        }

        // Back to the start, as a looping parent sequence does.
        internal void Reiniciar() {
            concluido = false;
            loopAtual = -1;
            Rebobinar();
        }

        internal abstract void Aplicar(float local);
        internal abstract void Rebobinar();
    }

    public class Tweener : Tween {
        readonly UnityEngine.Object alvo;
        readonly Action inicio;
        readonly Action<float> aplicar;
        bool iniciado;

        // inicio reads the start value when the tween starts; aplicar sets the value at an eased fraction.
        internal Tweener(UnityEngine.Object alvo, float duracao, Action inicio, Action<float> aplicar) {
            this.alvo = alvo;
            this.duracao = duracao;
            this.inicio = inicio;
            this.aplicar = aplicar;
        }

        internal override void Aplicar(float local) {
            if (!alvo) { morto = true; return; }
            if (!iniciado) { iniciado = true; inicio(); }
            aplicar(local >= duracao ? 1f : curva != null ? curva.Evaluate(local / duracao) : DOTween.Avaliar(ease, local / duracao));
        }

        internal override void Rebobinar() {
            if (iniciado && alvo) aplicar(0f);
        }
    }

    public class Sequence : Tween {
        class Item { public float em; public Tween tween; public TweenCallback chamada; public bool feita; }
        readonly List<Item> itens = new List<Item>();
        float ultimoInicio;

        internal Sequence() { }

        public Sequence Append(Tween t) { return Inserir(duracao, t, null); }
        public Sequence Join(Tween t) { return Inserir(ultimoInicio, t, null); }
        public Sequence AppendCallback(TweenCallback callback) { return Inserir(duracao, null, callback); }
        public Sequence AppendInterval(float interval) {
            duracao += interval;
            return this;
        }

        // Items are kept in time order (insertion order among equal times).
        Sequence Inserir(float em, Tween t, TweenCallback c) {
            itens.Insert(itens.FindLastIndex(i => i.em <= em) + 1, new Item { em = em, tween = t, chamada = c });
            if (t != null) {
                t.emSequencia = true;
                ultimoInicio = em;
                duracao = Math.Max(duracao, em + t.Total);
            }
            return this;
        }

        internal override void Aplicar(float local) {
            foreach (Item i in itens.ToArray()) {
                if (i.em > local) break;
                if (i.tween != null) {
                    i.tween.Ir(local - i.em);
                    if (i.tween.morto) { morto = true; return; }
                } else if (!i.feita) {
                    i.feita = true;
                    i.chamada();
                }
            }
        }

        internal override void Rebobinar() {
            for (int k = itens.Count - 1; k >= 0; k--) {
                itens[k].tween?.Reiniciar();
                itens[k].feita = false;
            }
        }
    }

    public static class DOTween {
        static readonly List<Tween> ativos = new List<Tween>();
        static bool ligado;

        /// <summary>
        /// Init does nothing in this stub, where DOTween's Init sets up the engine and returns its
        /// settings object. Here tweens hook into the host when the first one is created.
        /// </summary>
        public static void Init() { }
        public static Sequence Sequence() { return new Sequence(); }

        internal static void Registrar(Tween t) {
            if (!ligado) {
                ligado = true;
                EngineHost.AfterUpdate += Atualizar;
                EngineHost.WorldReset += ativos.Clear;
            }
            ativos.Add(t);
        }

        static void Atualizar() {
            foreach (Tween t in ativos.ToArray()) {
                if (!t.emSequencia && !t.morto) {
                    t.tempo += t.independente ? Time.unscaledDeltaTime : Time.deltaTime;
                    t.Ir(t.tempo);
                }
                if (t.emSequencia || t.morto || t.concluido) ativos.Remove(t);
            }
        }

        internal static float Avaliar(Ease e, float x) {
            const float s = 1.70158f;
            switch (e) {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                case Ease.OutBounce:
                    if (x < 1 / 2.75f) return 7.5625f * x * x;
                    if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + .75f; }
                    if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + .9375f; }
                    x -= 2.625f / 2.75f; return 7.5625f * x * x + .984375f;
                default: return x * (2 - x);
            }
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curva = animCurve; return t; }
        /// <summary>
        /// Only restart looping exists here. DOTween's SetLoops overload that takes a LoopType,
        /// such as Yoyo or Incremental, is absent, so each loop starts over from the start value.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independente = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // Tweens play on creation, as DOTween's autoplay does.
        public static T Play<T>(this T t) where T : Tween { return t; }
    }
}
