// Stands in for Unity's UNET networking (UnityEngine.Networking): the "network" of one process. What one side
// sends to the other is queued here and delivered at the start of the next frame; the engine's reset clears all
// networking state (the command/RPC registrations made by static constructors are kept).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
    static class NetLoop
    {
        static readonly List<Action> queue = new List<Action>();

        static NetLoop()
        {
            Engine.FrameStarting += Frame;
            Engine.Resetting += Reset;
        }

        /// <summary>Touching this class subscribes the networking to the engine's frame and reset events.</summary>
        internal static void Ensure() { }

        /// <summary>Delivers the action at the start of the next frame, in the order posted.</summary>
        internal static void Post(string where, Action action) { queue.Add(() => Run(where, action)); }

        internal static void Run(string where, Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Engine.Report(where, e.InnerException ?? e); }
            catch (Exception e) { Engine.Report(where, e); }
        }

        static void Frame()
        {
            NetworkClient.UpdateConnecting();
            Action[] batch = queue.ToArray();
            queue.Clear();
            foreach (Action a in batch) a();
            NetworkManager.UpdateScene();
            NetworkServer.SendDirtySyncVars();
        }

        static void Reset()
        {
            queue.Clear();
            NetworkServer.ResetStatics();
            NetworkClient.ResetStatics();
            ClientScene.ResetStatics();
            NetworkManager.ResetStatics();
        }
    }
}
