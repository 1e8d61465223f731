using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Android.App;
using Android.Runtime;

namespace LorbeTo.Droid
{
    /// <summary>
    /// The Java-side name is fixed by the Register attribute, so the manifest and any native
    /// lookups must use this name rather than the C# type name.
    /// </summary>
    [Register("c.AP")]
    [Application(Debuggable = false)]
    [Preserve(AllMembers = true, Conditional = true)]
    public class WalletApplication : Application
    {
        static WalletApplication()
        {
            AndroidBindingModule.SetInstanceFactory(() => new AppBootstrap());
        }

        /// <summary>
        /// Android creates the application through this JNI constructor, so it must stay even
        /// though it adds nothing.
        /// </summary>
        protected WalletApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            // Runs the AppBootstrap static constructor on the main thread before the background
            // load starts.
            RuntimeHelpers.RunClassConstructor(typeof(AppBootstrap).TypeHandle);
            base.OnCreate();
            // Loading runs on the thread pool so OnCreate returns without waiting for the
            // view-model layer.
            Task.Run(() => AndroidBindingModule.Load(null, null, () => new AppBootstrap()));
        }
    }
}
