// Stand-in for MonoMod.RuntimeDetour, the detour library of the game's mod loader. A real Hook rewrites
// the hooked method; here the stand-in game's hooked methods and getters run through Hook.Run, which
// calls the hook registered on them with the method's own body as orig.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MonoMod.RuntimeDetour
{
    public class Hook
    {
        // Keyed by the hooked getter for a Hook, and by the handler's delegate type for an On event.
        static readonly Dictionary<MemberInfo, (MethodInfo method, object target)> hooks = new Dictionary<MemberInfo, (MethodInfo, object)>();

        public Hook(MethodBase from, MethodInfo to)
        {
            hooks[from] = (to, null);
        }

        public static void Add(Delegate handler) => hooks[handler.GetType()] = (handler.Method, handler.Target);

        public static void Remove(Delegate handler)
        {
            if (hooks.TryGetValue(handler.GetType(), out var hook) && hook.method == handler.Method && hook.target == handler.Target) hooks.Remove(handler.GetType());
        }

        // Runs body, or the hook on hooked with body handed on as orig, in the orig delegate type that
        // the hook's first parameter names.
        public static T Run<T>(MemberInfo hooked, Delegate body, params object[] args)
        {
            if (!hooks.TryGetValue(hooked, out var hook)) return (T)body.DynamicInvoke(args);

            var orig = Delegate.CreateDelegate(hook.method.GetParameters()[0].ParameterType, body.Target, body.Method);
            return (T)hook.method.Invoke(hook.target, new object[] { orig }.Concat(args).ToArray());
        }
    }
}
