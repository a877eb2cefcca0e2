/*
 * Starts a one-off page transition from the phone toolkit on any UI element. Each method builds
 * the transition with the requested mode, gets its ITransition for the element, and calls Stop on
 * that transition once it completes. Default modes apply when none is passed. Roll has no mode
 * setting.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace App {
    sealed class TransitionHelper {
        public static void PlayRotate(UIElement uiElement, RotateTransitionMode Mode = RotateTransitionMode.In180Clockwise) {
            RotateTransition rot = new RotateTransition { Mode = Mode };
            ITransition trans = rot.GetTransition(uiElement);
            // The anonymous handler captures trans, so it stops exactly the transition that raised
            // Completed.
            trans.Completed += delegate { trans.Stop(); };
            trans.Begin();
        }

        public static void PlaySlide(UIElement uiElement, SlideTransitionMode Mode = SlideTransitionMode.SlideRightFadeOut) {
            SlideTransition rot = new SlideTransition { Mode = Mode };
            ITransition trans = rot.GetTransition(uiElement);
            trans.Completed += delegate { trans.Stop(); };
            trans.Begin();
        }

        public static void PlaySwivel(UIElement uiElement, SwivelTransitionMode Mode = SwivelTransitionMode.ForwardIn) {
            SwivelTransition rot = new SwivelTransition { Mode = Mode };
            ITransition trans = rot.GetTransition(uiElement);
            trans.Completed += delegate { trans.Stop(); };
            trans.Begin();
        }

        public static void PlayTurnstile(UIElement uiElement, TurnstileTransitionMode Mode = TurnstileTransitionMode.BackwardIn) {
            TurnstileTransition rot = new TurnstileTransition { Mode = Mode };
            ITransition trans = rot.GetTransition(uiElement);
            trans.Completed += delegate { trans.Stop(); };
            trans.Begin();
        }

        /// <summary>
        /// Unlike the other methods, this builds a RollTransition with its default settings and
        /// takes no mode argument.
        /// </summary>
        public static void PlayRoll(UIElement uiElement) {
            RollTransition rot = new RollTransition();
            ITransition trans = rot.GetTransition(uiElement);
            trans.Completed += delegate { trans.Stop(); };
            trans.Begin();
        }
    }
}
