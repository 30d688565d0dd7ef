/*
 * Keeps a single stack of EventHandler callbacks, created by the static field, and runs them when
 * the current AppDomain unloads or the process exits. AddHandler and SingletonDomainUnload share
 * one lock, so registration and the run never overlap. Enumerating a Stack yields the newest entry
 * first, so handlers run in reverse order of registration.
 */
using System;
using System.Collections;

using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace b {

sealed class ModuleUninitializer: Stack {
    private static object @lock = new Object();

    internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

    [SecuritySafeCritical]
    internal void AddHandler(EventHandler handler) {
        bool lockTaken = false;
        try {
            Monitor.Enter(@lock, ref lockTaken);
            // Prepares the delegate ahead of time for the constrained execution of the unload run.
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
        } finally {
            if (lockTaken) {
                Monitor.Exit(@lock);
            }
        }
    }

    [SecuritySafeCritical]
    private ModuleUninitializer() {
        EventHandler singletonAction = new EventHandler(SingletonDomainUnload);
        // The same handler is attached to both events, so it runs on whichever is raised.
        AppDomain.CurrentDomain.DomainUnload += singletonAction;
        AppDomain.CurrentDomain.ProcessExit += singletonAction;
    }

    [PrePrepareMethod]
    [SecurityCritical]
    void SingletonDomainUnload(object source, EventArgs arguments) {
        bool lockTaken = false;
        try {
            Monitor.Enter(@lock, ref lockTaken);
            // Handlers are called, not popped, so the stack keeps them after the run.
            foreach (EventHandler currentHandler in this) {
                currentHandler(source, arguments);
            }
        } finally {
            if (lockTaken) {
                Monitor.Exit(@lock);
            }
        }
    }
}

}  // b
