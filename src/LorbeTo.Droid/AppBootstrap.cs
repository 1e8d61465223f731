/*
 * Sets up the Android side of the wallet app. A static constructor installs process-wide hooks:
 * native helpers, image-picker conditions, view validation and cleanup, and a background native
 * check. The instance overrides give the platform bootstrapper its application core, dependency
 * container, extra assemblies and startup work. CreateBootstrapper hands Initialize to the core as
 * a callback. Initialize then runs the registration steps in a fixed order: binding settings,
 * hand-written ReflectionRegistry entries, generated bindings, converters and layout view names.
 * RegisterTypeMappings separately pairs each context type with the activity, fragment, dialog or
 * overlay type that shows it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading.Tasks;
using LorbeTo.Core.Exceptions;

/// <summary>
/// Every helper this class installs is static and shared across the process. The instance members
/// only answer the base class's factory and startup calls, so nothing here depends on which
/// AppBootstrap instance is alive.
/// </summary>
public class AppBootstrap : PlatformBootstrapperBase
{
    /// <summary>
    /// The runtime runs this once per process, before the first AppBootstrap is constructed or any
    /// static member is used. Every global hook below is therefore in place before
    /// CreateBootstrapper or OnStarted can run. Tools and the native file sync are set up first,
    /// the UI hooks follow, and the background native check is started last.
    /// </summary>
    static AppBootstrap()
    {
        Tools.Initialize(false);
        // The native layer gets the application-wide Context rather than an activity, so this call
        // does not need any activity to be open yet. The numeric argument, the string matcher and
        // the exception policy are passed through as given.
        JavaSupportFacade.StartFileSync(Android.App.Application.Context, new SettingsLauncher(), 8192, new NativeStringMatcher(), ExceptionPolicyFactory.ExceptionPolicy);
        JavaSupportFacade.ApplyTint(0, 2131165336, 2131165351);
        CrashHandler.Register();

        // The picker may be shown only when all three hold: an activity is current, PhotoScanner
        // has no reader, and no dialog is active. For example, with an activity open but a dialog
        // showing, GetActiveDialog() is non-null and the condition is false.
        ImagePicker.SetShowCondition(() => ContextHelpers.GetCurrentActivity() != null && !PhotoScanner.HasReader() && ActivityHost.GetActiveDialog() == null);
        // This is the show test without the activity check. A refresh can pass while no activity
        // is current, but never while a reader or a dialog is active.
        ImagePicker.SetRefreshCondition(() => !PhotoScanner.HasReader() && ActivityHost.GetActiveDialog() == null);
        // The picker obtains its activity through this async method, not through the synchronous
        // GetCurrentActivity used in the two conditions above.
        ImagePicker.SetActivityProvider(SvgViewExtensions.GetCurrentActivityAsync);

        ContextHelpers.SubscribeActivityChanged(OnCurrentActivityChanged);
        // Tracking is switched on only after the activity-change handler is subscribed on the line
        // above.
        ContextHelpers.SetTrackingEnabled(true);
        // Decides whether a view target still counts as valid. A target is valid when it is not an
        // Android View, has no Context, or sits in an activity that does not implement
        // IActivityView. It is invalid only when that IActivityView's Mediator reports
        // IsDestroyed, or when any exception is thrown during the lookup.
        ContextHelpers.SetViewValidator(target =>
        {
            try
            {
                // The as-cast makes a non-View target give a null Context here instead of
                // throwing.
                Android.Content.Context context = (target as Android.Views.View)?.Context;
                // When there is no Context, GetActivity is skipped and activity stays null, so the
                // target ends up valid.
                Android.App.Activity activity = context == null ? null : ContextHelpers.GetActivity(context);
                // Activities that do not implement IActivityView have no Mediator to consult, so
                // they are treated as valid.
                var activityView = activity as IActivityView;
                if (activityView == null)
                {
                    return true;
                }
                // Example: a view inside an IActivityView whose Mediator.IsDestroyed is true
                // yields false here.
                return !activityView.Mediator.IsDestroyed;
            }
            catch
            {
                // An exception thrown while resolving the activity or reading Mediator makes the
                // target invalid; it does not escape to the validator's caller.
                return false;
            }
        });
        // Cleanup acts only on ImageView instances and resets them through the native helper.
        // Every other view type passes through untouched.
        ContextHelpers.SetViewCleanup(view =>
        {
            if (view is Android.Widget.ImageView imageView)
            {
                JavaSupportFacade.ResetImageView(imageView);
            }
        });

        // The native call runs on a pool thread, so the static constructor does not wait for it. A
        // non-zero result is not thrown inside the task, where an unobserved exception would go
        // unnoticed. It is posted to the application's main synchronization context and raised
        // there.
        Task.Run(() =>
        {
            int errorCode = JavaSupportFacade.GetDisplayDensity();
            if (errorCode != 0)
            {
                // The throw expression runs only when the posted callback executes. errorCode is
                // captured by the closure, so the exception carries the value read in the task.
                // The state argument is null and unused.
                Android.App.Application.SynchronizationContext.Post(state => throw WalletSecurityException.Create(errorCode), null);
            }
        });
    }

    /// <summary>
    /// This only forwards fixed arguments to the base class. All process-wide setup lives in the
    /// static constructor, which has already finished by the time this body runs.
    /// </summary>
    public AppBootstrap() : base(false, null)
    {
    }

    /// <summary>
    /// Called whenever the tracked current activity changes. ImagePicker.Suspend is called only
    /// when a new activity is current; a change to no activity does nothing here.
    /// </summary>
    private static void OnCurrentActivityChanged(object sender, EventArgs e)
    {
        if (ContextHelpers.GetCurrentActivity() != null)
        {
            ImagePicker.Suspend();
        }
    }

    /// <summary>
    /// Builds the application core. The connectivity check and the storage factory are lambdas.
    /// Connectivity is therefore read afresh each time the core calls the check, and each call of
    /// the factory creates a new FileStorage. The version comes from this assembly's metadata.
    /// Initialize is passed as a method group, so the registration steps run when the core invokes
    /// it, not here.
    /// </summary>
    protected override IApplicationCore CreateBootstrapper()
    {
        return new WalletApplication(() => Plugin.Connectivity.CrossConnectivity.Current.IsConnected, () => new FileStorage(), CheckIsApplicationFilter,
            typeof(AppBootstrap).Assembly.GetName().Version, Initialize);
    }

    /// <summary>
    /// This exception filter is handed to the application core. It is true when
    /// ErrorReporter.FindInner finds a Java.IO.IOException for the given exception, and false when
    /// FindInner returns null. Exceptions are judged only by that lookup.
    /// </summary>
    private static bool CheckIsApplicationFilter(Exception ex)
    {
        return ErrorReporter.FindInner<Java.IO.IOException>(ex) != null;
    }

    /// <summary>
    /// Each call returns a new DependencyContainer; this class caches nothing.
    /// </summary>
    protected override IDependencyContainer CreateServiceProvider()
    {
        return new DependencyContainer();
    }

    /// <summary>
    /// Order matters here. The base start runs first, then telemetry. The display flags are then
    /// applied once, so the native side matches the current theme even if no
    /// DisplaySettingsChangedMessage is ever sent. Only after that are the message handlers and the
    /// storage permission callbacks registered.
    /// </summary>
    protected override void OnStarted()
    {
        base.OnStarted();
        Telemetry.Start();
        UpdateDisplaySettings();
        // The same UpdateDisplaySettings method used just above is subscribed here. Its optional
        // sender and message parameters let it serve both as a direct call and as a message
        // handler.
        CollectionHelper.Subscribe<DisplaySettingsChangedMessage>(Dispatcher.GetMessenger(), UpdateDisplaySettings, false);
        // Read and write checks share one method, and it asks for the write-storage permission in
        // both cases.
        StorageAccess.SetReadPermissionCheck(CheckStoragePermissionAsync);
        StorageAccess.SetWritePermissionCheck(CheckStoragePermissionAsync);
        // Copy requests arrive through the messenger and are handled by OnCopyView, which swallows
        // its own failures.
        CollectionHelper.Subscribe<CopyViewMessage>(Dispatcher.GetMessenger(), OnCopyView, false);
    }

    /// <summary>
    /// Returns the list from CompletedTask.Empty&lt;Assembly&gt;(). The same helper supplies the
    /// parameter-type lists of the argument-less constructors in RegisterAccessors.
    /// </summary>
    protected override IList<Assembly> GetExtraAssemblies()
    {
        return CompletedTask.Empty<Assembly>();
    }

    /// <summary>
    /// Derives two theme flags and passes them, together with the high-contrast setting, to the
    /// native layer. The parameters are unused and default to null, so the method works both as the
    /// direct call in OnStarted and as a messenger handler.
    /// </summary>
    private static void UpdateDisplaySettings(object sender = null, object message = null)
    {
        // The theme is compared against Dark and Light separately. Dark gives (true, false), Light
        // gives (false, true), and any other theme value leaves both flags false.
        bool isDark = WalletApplication.Current.GetTheme() == ThemeOption.Dark;
        bool isLight = WalletApplication.Current.GetTheme() == ThemeOption.Light;
        // High contrast is independent of the theme flags. For example, Dark with high contrast on
        // passes (true, false, true).
        JavaSupportFacade.ConfigureFlags(isDark, isLight, WalletApplication.Current.IsHighContrast());
    }

    /// <summary>
    /// Copies the current activity's content view into message.Target through
    /// SvgViewExtensions.Copy. With no current activity, the null-conditional leaves content null
    /// and nothing is copied.
    /// </summary>
    private static void OnCopyView(object sender, CopyViewMessage message)
    {
        // Any exception from the lookup or the copy is swallowed, so a failed copy never
        // propagates back to the messenger that delivered the request.
        try
        {
            // Android.Resource.Id.Content is the platform id of the frame that holds the
            // activity's content, so the copy covers that whole frame rather than a single child
            // view.
            Android.Views.View content = ContextHelpers.GetCurrentActivity()?.FindViewById(Android.Resource.Id.Content);
            if (content != null)
            {
                SvgViewExtensions.Copy(content, message.Target);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns true at once when FileStorage.NeedsExternalPermission() is false. Otherwise it
    /// requests the write-storage permission on the current activity, with the rationale string,
    /// and returns the outcome. The three cases: already available means true with no reload;
    /// granted after a wait means true and FileStorage.Reload; denied means false with no reload.
    /// </summary>
    private static async Task<bool> CheckStoragePermissionAsync()
    {
        // When no permission is needed, the method returns true without suspending the picker or
        // touching any activity.
        if (!FileStorage.NeedsExternalPermission())
        {
            return true;
        }

        // The handle from Suspend is disposed when the using block ends. That happens on every
        // return path and on exceptions, so the suspension spans only the activity lookup and the
        // permission request.
        using (ImagePicker.Suspend())
        {
            // This await sits inside the using block, so the suspension also covers the time spent
            // obtaining the activity.
            Android.App.Activity activity = await SvgViewExtensions.GetOrWaitCurrentActivityAsync();
            Task<bool> permissionTask = SvgViewExtensions.CheckPermissionAsync(activity, "android.permission.WRITE_EXTERNAL_STORAGE", AppStrings.StoragePermissionRationale);
            // IsCompleted is sampled before the await. A task that had already finished means the
            // result was available at once. A task that was still pending means the result arrived
            // later, and that is the only case that triggers a reload.
            bool wasPending = !permissionTask.IsCompleted;
            if (await permissionTask)
            {
                if (wasPending)
                {
                    FileStorage.Reload();
                }
                return true;
            }
            // A denial returns false with no reload; the using block still disposes the suspension
            // handle.
            return false;
        }
    }

    /// <summary>
    /// Turns on compiled accessors and compiled delegates in BindingSettings and marks Tools as
    /// precompiled. It runs first in Initialize, so these settings are in place before
    /// RegisterAccessors and GeneratedBindings.Register add their entries.
    /// </summary>
    private static void ConfigureBinding(IModuleContext context)
    {
        bool useCompiled = true;
        BindingSettings.SetCompiledAccessors(useCompiled);
        BindingSettings.SetCompiledDelegates(useCompiled);
        Tools.SetPrecompiled(true);
    }

    /// <summary>
    /// Registers the two visibility converters with the binding resource resolver. Each goes in as
    /// its shared Instance, together with its type and the flag set to true.
    /// </summary>
    private static void RegisterConverters(IModuleContext context)
    {
        var resources = BindingSettings.GetResourceResolver();
        BindingHelpers.AddConverter(resources, BoolToVisibilityConverter.Instance, typeof(BoolToVisibilityConverter), true);
        BindingHelpers.AddConverter(resources, NullToVisibilityConverter.Instance, typeof(NullToVisibilityConverter), true);
    }

    /// <summary>
    /// Fills ReflectionRegistry with hand-written lambdas keyed by type and member name. They cover
    /// constructors, property getters and setters, event add accessors, and delegate Invoke calls.
    /// Constructor factories take an object[] of arguments. Getters take the target and return the
    /// value as object. Setters take the target and the new value. Method entries take the target
    /// and an object[] and return null for void members. Every lambda casts explicitly, so a wrong
    /// type surfaces as an InvalidCastException only when the entry is used.
    /// </summary>
    private static void RegisterAccessors(IModuleContext context)
    {
        // The parameter-type array and the factory's casts must agree position by position. For
        // argument-less types such as ViewManager, the array is the CompletedTask.Empty<Type>()
        // result and the lambda ignores args.
        ReflectionRegistry.AddConstructor(typeof(ViewManager), args => new ViewManager(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(ThreadManager), args => new ThreadManager(), CompletedTask.Empty<Type>());
        // One-argument form: args[0] is cast to IViewModelProvider, matching the single entry in
        // the type array. Changing one without the other breaks the cast at call time.
        ReflectionRegistry.AddConstructor(typeof(MessagePresenter), args => new MessagePresenter((IViewModelProvider)args[0]), new[] { typeof(IViewModelProvider) });
        ReflectionRegistry.AddConstructor(typeof(HttpRequestProvider), args => new HttpRequestProvider(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(WalletApiClient), args => new WalletApiClient((IWalletStore)args[0], (INetworkSettings)args[1]), new[] { typeof(IWalletStore), typeof(INetworkSettings) });
        ReflectionRegistry.AddConstructor(typeof(CryptoContext), args => new CryptoContext((INetworkSettings)args[0], (IEntropySource)args[1]), new[] { typeof(INetworkSettings), typeof(IEntropySource) });
        ReflectionRegistry.AddConstructor(typeof(WalletManager), args => new WalletManager((IAccountStore)args[0], (IEntropySource)args[1], (ISecureStorage)args[2], (ICryptoContext)args[3]), new[] { typeof(IAccountStore), typeof(IEntropySource), typeof(ISecureStorage), typeof(ICryptoContext) });
        ReflectionRegistry.AddConstructor(typeof(KeyImporter), args => new KeyImporter((ICryptoContext)args[0]), new[] { typeof(ICryptoContext) });
        ReflectionRegistry.AddConstructor(typeof(AddressValidator), args => new AddressValidator((ICryptoContext)args[0]), new[] { typeof(ICryptoContext) });
        ReflectionRegistry.AddConstructor(typeof(DialogService), args => new DialogService((IDialogHost)args[0]), new[] { typeof(IDialogHost) });
        ReflectionRegistry.AddConstructor(typeof(NavigationDispatcher), args => new NavigationDispatcher((IOperationManager)args[0]), new[] { typeof(IOperationManager) });
        // The widest factory here takes eleven arguments, indices 0 to 10. Each index in the
        // lambda lines up with the same index in the type array. For example, args[4] is cast to
        // PageOptions and the fifth listed type is typeof(PageOptions). A value of another type at
        // any position throws when the factory runs.
        ReflectionRegistry.AddConstructor(typeof(WalletService), args => new WalletService((ISettingsStore)args[0], (IViewModelProvider)args[1], (IWalletStore)args[2], (ISecureStorage)args[3], (PageOptions)args[4], (IBalanceProvider)args[5], (IEntropySource)args[6], (IAlertService)args[7], (PageFactory)args[8], (INetworkSettings)args[9], (ErrorType)args[10]),
            new[] { typeof(ISettingsStore), typeof(IViewModelProvider), typeof(IWalletStore), typeof(ISecureStorage), typeof(PageOptions), typeof(IBalanceProvider), typeof(IEntropySource), typeof(IAlertService), typeof(PageFactory), typeof(INetworkSettings), typeof(ErrorType) });
        ReflectionRegistry.AddConstructor(typeof(MessageBoxService), args => new MessageBoxService((IDialogHost)args[0]), new[] { typeof(IDialogHost) });
        ReflectionRegistry.AddConstructor(typeof(ReceiveContext), args => new ReceiveContext((PageOptions)args[0], (IWalletProvider)args[1]), new[] { typeof(PageOptions), typeof(IWalletProvider) });
        ReflectionRegistry.AddConstructor(typeof(ViewModelFactory), args => new ViewModelFactory((IViewModelProvider)args[0]), new[] { typeof(IViewModelProvider) });
        ReflectionRegistry.AddConstructor(typeof(TransactionService), args => new TransactionService((ITransactionApi)args[0], (ITokenRegistry)args[1], (IWalletStore)args[2]), new[] { typeof(ITransactionApi), typeof(ITokenRegistry), typeof(IWalletStore) });
        ReflectionRegistry.AddConstructor(typeof(NavigationProvider), args => new NavigationProvider((ServiceContainer)args[0], (IViewPresenter)args[1], (PageStateStore)args[2]), new[] { typeof(ServiceContainer), typeof(IViewPresenter), typeof(PageStateStore) });
        ReflectionRegistry.AddConstructor(typeof(ViewModelProvider), args => new ViewModelProvider((PageOptions)args[0], (ServiceContainer)args[1]), new[] { typeof(PageOptions), typeof(ServiceContainer) });
        ReflectionRegistry.AddConstructor(typeof(NavigationCoordinator), args => new NavigationCoordinator((IOperationCallbackManager)args[0], (ServiceContainer)args[1], (IViewPresenter)args[2], (NavigationService)args[3], (IViewModelProvider)args[4], (PageFactory)args[5], (PageOptions)args[6]),
            new[] { typeof(IOperationCallbackManager), typeof(ServiceContainer), typeof(IViewPresenter), typeof(NavigationService), typeof(IViewModelProvider), typeof(PageFactory), typeof(PageOptions) });
        ReflectionRegistry.AddConstructor(typeof(ContextFourteen), args => new ContextFourteen((IBalanceProvider)args[0], (IWalletProvider)args[1], (PageOptions)args[2]), new[] { typeof(IBalanceProvider), typeof(IWalletProvider), typeof(PageOptions) });
        ReflectionRegistry.AddConstructor(typeof(object), args => new object(), CompletedTask.Empty<Type>());
        // Entries for void methods run the call and return null, so every method lambda has the
        // same (target, args) to object shape. Here args[0] is the sender, passed as object, and
        // args[1] is the ActivityLifecycleMessage.
        ReflectionRegistry.AddMethod(typeof(IMessageHandler<ActivityLifecycleMessage>), "Handle", (target, args) => { ((IMessageHandler<ActivityLifecycleMessage>)target).Handle(args[0], (ActivityLifecycleMessage)args[1]); return null; }, new[] { typeof(object), typeof(ActivityLifecycleMessage) });
        ReflectionRegistry.AddConstructor(typeof(ApplicationSettings), args => new ApplicationSettings(), CompletedTask.Empty<Type>());
        // Each closed generic collection needs its own constructor entry. List<T> with a different
        // T is a distinct type and would need a separate line.
        ReflectionRegistry.AddConstructor(typeof(List<LorbeTo.WalletMementoWrapper>), args => new List<LorbeTo.WalletMementoWrapper>(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(Dictionary<string, object>), args => new Dictionary<string, object>(), CompletedTask.Empty<Type>());
        // Builds a TypedEventHandler<Activity, EventArgs> bound to the listener's
        // Raise<EventArgs>. Together with the add_DataContextChanged entry on the next line, the
        // registry can both create the handler and attach it to
        // BindableActivity.DataContextChanged. Both entries must use exactly this delegate type.
        ReflectionRegistry.AddDelegateFactory(typeof(WeakEventListener), "Raise", typeof(TypedEventHandler<Android.App.Activity, EventArgs>), listener => new TypedEventHandler<Android.App.Activity, EventArgs>(((WeakEventListener)listener).Raise<EventArgs>), new[] { typeof(object), typeof(EventArgs) });
        ReflectionRegistry.AddMethod(typeof(BindableActivity), "add_DataContextChanged", (target, args) => { ((BindableActivity)target).DataContextChanged += (TypedEventHandler<Android.App.Activity, EventArgs>)args[0]; return null; }, new[] { typeof(TypedEventHandler<Android.App.Activity, EventArgs>) });
        // The boolean argument is true for most members here. It is false for the
        // ExportInfo.Entry, StoredValue, StoredItem and PinAttempt members. When adding a member
        // to an existing type, keep the value its other members use.
        ReflectionRegistry.AddGetter<object>(typeof(BindableActivity), "DataContext", true, target => ((BindableActivity)target).DataContext);
        ReflectionRegistry.AddConstructor(typeof(ErrorHandler), args => new ErrorHandler((IAlertService)args[0], (ErrorType)args[1]), new[] { typeof(IAlertService), typeof(ErrorType) });
        ReflectionRegistry.AddMethod(typeof(IMessageHandler<BackButtonMessage>), "Handle", (target, args) => { ((IMessageHandler<BackButtonMessage>)target).Handle(args[0], (BackButtonMessage)args[1]); return null; }, new[] { typeof(object), typeof(BackButtonMessage) });
        ReflectionRegistry.AddConstructor(typeof(PageLocator), args => new PageLocator((PageFactory)args[0]), new[] { typeof(PageFactory) });
        ReflectionRegistry.AddConstructor(typeof(NavigationPresenter), args => new NavigationPresenter((IViewPresenter)args[0], (IOperationManager)args[1], (PageStateStore)args[2]), new[] { typeof(IViewPresenter), typeof(IOperationManager), typeof(PageStateStore) });
        ReflectionRegistry.AddConstructor(typeof(AttachedValueProvider), args => new AttachedValueProvider(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(DrawerPageContext), args => new DrawerPageContext((IAppDirectory)args[0]), new[] { typeof(IAppDirectory) });
        ReflectionRegistry.AddConstructor(typeof(SecureRandomProvider), args => new SecureRandomProvider((IEntropySource)args[0]), new[] { typeof(IEntropySource) });
        // DataContext is typed object, so this setter assigns the value without a cast and accepts
        // anything. The string- and int-typed setters further down cast and can throw.
        ReflectionRegistry.AddSetter<object>(typeof(BindableActivity), "DataContext", true, (target, value) => ((BindableActivity)target).DataContext = value);
        ReflectionRegistry.AddConstructor(typeof(ReflectionManager), args => new ReflectionManager(), CompletedTask.Empty<Type>());
        // Views are registered with the two-argument (Context, IAttributeSet) constructor, the one
        // Android uses when inflating a view from layout XML. Every view type constructed this way
        // in this method also appears in RegisterViewTypes.
        ReflectionRegistry.AddConstructor(typeof(SelnerexMobile.JavaSupport.FrameLayoutFitsSystemWindows), args => new SelnerexMobile.JavaSupport.FrameLayoutFitsSystemWindows((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V4.Widget.DrawerLayout), args => new Android.Support.V4.Widget.DrawerLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.Design.Widget.CoordinatorLayout), args => new Android.Support.Design.Widget.CoordinatorLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.Design.Widget.AppBarLayout), args => new Android.Support.Design.Widget.AppBarLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.Widget.Toolbar), args => new Android.Support.V7.Widget.Toolbar((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Widget.FrameLayout), args => new Android.Widget.FrameLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.Widget.RecyclerView), args => new Android.Support.V7.Widget.RecyclerView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Widget.LinearLayout), args => new Android.Widget.LinearLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Views.ViewStub), args => new Android.Views.ViewStub((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.Widget.FitWindowsFrameLayout), args => new Android.Support.V7.Widget.FitWindowsFrameLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.Widget.ContentFrameLayout), args => new Android.Support.V7.Widget.ContentFrameLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.Widget.ViewStubCompat), args => new Android.Support.V7.Widget.ViewStubCompat((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        // BusyInfo and IsBusy are keyed on PageBase. The lambda's cast accepts an instance of any
        // PageBase subclass.
        ReflectionRegistry.AddGetter<object>(typeof(PageBase), "BusyInfo", true, target => ((PageBase)target).BusyInfo);
        // Selection changes use a TypedEventHandler closed over ISelectionSource<ListItem<object>>
        // and SelectionChangedEventArgs<ListItem<object>>. The delegate built here must be exactly
        // the type that the add_SelectedItemChanged entry below casts to, or that cast fails.
        ReflectionRegistry.AddDelegateFactory(typeof(WeakEventListener), "Raise", typeof(TypedEventHandler<ISelectionSource<ListItem<object>>, SelectionChangedEventArgs<ListItem<object>>>), listener => new TypedEventHandler<ISelectionSource<ListItem<object>>, SelectionChangedEventArgs<ListItem<object>>>(((WeakEventListener)listener).Raise<SelectionChangedEventArgs<ListItem<object>>>), new[] { typeof(object), typeof(SelectionChangedEventArgs<ListItem<object>>) });
        ReflectionRegistry.AddMethod(typeof(SelectableList<ListItem<object>>), "add_SelectedItemChanged", (target, args) => { ((SelectableList<ListItem<object>>)target).SelectedItemChanged += (TypedEventHandler<ISelectionSource<ListItem<object>>, SelectionChangedEventArgs<ListItem<object>>>)args[0]; return null; }, new[] { typeof(TypedEventHandler<ISelectionSource<ListItem<object>>, SelectionChangedEventArgs<ListItem<object>>>) });
        ReflectionRegistry.AddGetter<object>(typeof(SelectableList<ListItem<object>>), "SelectedItem", true, target => ((SelectableList<ListItem<object>>)target).SelectedItem);
        // Delegate Invoke entries follow two forms. Func forms return the delegate's result;
        // Action forms run it and return null. Each takes a CallContext first. Each closed generic
        // signature is a distinct type, so a new parameter combination needs its own entry.
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, BindingValue, BindingValue, BindingValue>), "Invoke", (target, args) => ((Func<CallContext, BindingValue, BindingValue, BindingValue>)target)((CallContext)args[0], (BindingValue)args[1], (BindingValue)args[2]), new[] { typeof(CallContext), typeof(BindingValue), typeof(BindingValue) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, string>), "Invoke", (target, args) => ((Func<CallContext, string>)target)((CallContext)args[0]), new[] { typeof(CallContext) });
        ReflectionRegistry.AddGetter<object>(typeof(Android.Support.V7.Widget.Toolbar), "Title", true, target => ((Android.Support.V7.Widget.Toolbar)target).Title);
        // The setter casts to string. Assigning a non-null value that is not a string throws
        // InvalidCastException, while null passes the cast.
        ReflectionRegistry.AddSetter<object>(typeof(Android.Support.V7.Widget.Toolbar), "Title", true, (target, value) => ((Android.Support.V7.Widget.Toolbar)target).Title = (string)value);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, BindingTemplate>), "Invoke", (target, args) => ((Func<CallContext, BindingTemplate>)target)((CallContext)args[0]), new[] { typeof(CallContext) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "MenuItems", true, target => ((ContextFourteen)target).MenuItems);
        ReflectionRegistry.AddMethod(typeof(Android.Views.View), "add_Click", (target, args) => { ((Android.Views.View)target).Click += (EventHandler)args[0]; return null; }, new[] { typeof(EventHandler) });
        ReflectionRegistry.AddDelegateFactory(typeof(WeakEventListener), "Raise", typeof(TypedEventHandler<IObservableValue, EventArgs>), listener => new TypedEventHandler<IObservableValue, EventArgs>(((WeakEventListener)listener).Raise<EventArgs>), new[] { typeof(object), typeof(EventArgs) });
        ReflectionRegistry.AddMethod(typeof(IObservableValue), "add_ValueChanged", (target, args) => { ((IObservableValue)target).ValueChanged += (TypedEventHandler<IObservableValue, EventArgs>)args[0]; return null; }, new[] { typeof(TypedEventHandler<IObservableValue, EventArgs>) });
        // DisplayName is read through a cast to IHasDisplayName. That cast also reaches an
        // explicit interface implementation, which direct member access on the class would not.
        ReflectionRegistry.AddGetter<object>(typeof(GroupedListContext<TokenEntry, IKeyReference>), "DisplayName", true, target => ((IHasDisplayName)(GroupedListContext<TokenEntry, IKeyReference>)target).DisplayName);
        ReflectionRegistry.AddGetter<object>(typeof(GroupedListContext<TokenEntry, IKeyReference>), "HasItems", true, target => ((GroupedListContext<TokenEntry, IKeyReference>)target).HasItems);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, bool, Android.Support.V7.Widget.AppCompatTextView>), "Invoke", (target, args) => { ((Action<CallContext, bool, Android.Support.V7.Widget.AppCompatTextView>)target)((CallContext)args[0], (bool)args[1], (Android.Support.V7.Widget.AppCompatTextView)args[2]); return null; }, new[] { typeof(CallContext), typeof(bool), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddConstructor(typeof(ScreenFragment), args => new ScreenFragment(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddGetter<object>(typeof(ScreenFragment), "DataContext", true, target => ((ScreenFragment)target).DataContext);
        ReflectionRegistry.AddSetter<object>(typeof(ScreenFragment), "DataContext", true, (target, value) => ((ScreenFragment)target).DataContext = value);
        ReflectionRegistry.AddConstructor(typeof(SelnerexMobile.JavaSupport.SwipeRefreshLayoutEx), args => new SelnerexMobile.JavaSupport.SwipeRefreshLayoutEx((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Widget.RelativeLayout), args => new Android.Widget.RelativeLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddMethod(typeof(Action<CallContext>), "Invoke", (target, args) => { ((Action<CallContext>)target)((CallContext)args[0]); return null; }, new[] { typeof(CallContext) });
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, string>), "Invoke", (target, args) => { ((Action<CallContext, string>)target)((CallContext)args[0], (string)args[1]); return null; }, new[] { typeof(CallContext), typeof(string) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, EmptyStateSelector>), "Invoke", (target, args) => ((Func<CallContext, EmptyStateSelector>)target)((CallContext)args[0]), new[] { typeof(CallContext) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, BindingValue, bool>), "Invoke", (target, args) => ((Func<CallContext, BindingValue, bool>)target)((CallContext)args[0], (BindingValue)args[1]), new[] { typeof(CallContext), typeof(BindingValue) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "RefreshCommand", true, target => ((ContextFourteen)target).RefreshCommand);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "IsNeedBackup", true, target => ((ContextFourteen)target).IsNeedBackup);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "BackupCommand", true, target => ((ContextFourteen)target).BackupCommand);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "RemindMeLaterCommand", true, target => ((ContextFourteen)target).RemindMeLaterCommand);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "TotalValue", true, target => ((ContextFourteen)target).TotalValue);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "TitleValue", true, target => ((AmountFormat)target).TitleValue);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, string, string>), "Invoke", (target, args) => ((Func<CallContext, string, string>)target)((CallContext)args[0], (string)args[1]), new[] { typeof(CallContext), typeof(string) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "ChangeCurrencyCommand", true, target => ((ContextFourteen)target).ChangeCurrencyCommand);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "HasRefreshIcon", true, target => ((ContextFourteen)target).HasRefreshIcon);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, bool>), "Invoke", (target, args) => { ((Action<CallContext, bool>)target)((CallContext)args[0], (bool)args[1]); return null; }, new[] { typeof(CallContext), typeof(bool) });
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "CurrencySymbol", true, target => ((AmountFormat)target).CurrencySymbol);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "HasValue", true, target => ((AmountFormat)target).HasValue);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "FullFormatInt", true, target => ((AmountFormat)target).FullFormatInt);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "IsCoinView", true, target => ((ContextFourteen)target).IsCoinView);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "FullFormat6Fract", true, target => ((AmountFormat)target).FullFormat6Fract);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "CurrencyFormatFract", true, target => ((AmountFormat)target).CurrencyFormatFract);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, bool, string, string, string>), "Invoke", (target, args) => ((Func<CallContext, bool, string, string, string>)target)((CallContext)args[0], (bool)args[1], (string)args[2], (string)args[3]), new[] { typeof(CallContext), typeof(bool), typeof(string), typeof(string) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "SortCommand", true, target => ((ContextFourteen)target).SortCommand);
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "Coins", true, target => ((ContextFourteen)target).Coins);
        // Collection-change wiring works for any INotifyCollectionChanged. This factory builds the
        // handler, and the add_CollectionChanged entry on the next line attaches it.
        ReflectionRegistry.AddDelegateFactory(typeof(WeakEventListener), "Raise", typeof(NotifyCollectionChangedEventHandler), listener => new NotifyCollectionChangedEventHandler(((WeakEventListener)listener).Raise<NotifyCollectionChangedEventArgs>), new[] { typeof(object), typeof(NotifyCollectionChangedEventArgs) });
        ReflectionRegistry.AddMethod(typeof(INotifyCollectionChanged), "add_CollectionChanged", (target, args) => { ((INotifyCollectionChanged)target).CollectionChanged += (NotifyCollectionChangedEventHandler)args[0]; return null; }, new[] { typeof(NotifyCollectionChangedEventHandler) });
        // Count is an int, so the getter returns it boxed; a caller that unboxes it must use int,
        // not long.
        ReflectionRegistry.AddGetter<object>(typeof(ObservableList<CoinItemContext>), "Count", true, target => ((ObservableList<CoinItemContext>)target).Count);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, int, BindingValue, bool>), "Invoke", (target, args) => ((Func<CallContext, int, BindingValue, bool>)target)((CallContext)args[0], (int)args[1], (BindingValue)args[2]), new[] { typeof(CallContext), typeof(int), typeof(BindingValue) });
        ReflectionRegistry.AddGetter<object>(typeof(GroupedListContext<TokenEntry, IKeyReference>), "NoDataMessage", true, target => ((GroupedListContext<TokenEntry, IKeyReference>)target).NoDataMessage);
        ReflectionRegistry.AddGetter<object>(typeof(PageBase), "IsBusy", true, target => ((PageBase)target).IsBusy);
        // The widest Action signature here has five arguments with CallContext first. Its type
        // array lists the five types in the same order as the casts.
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, ImageOptions, bool, BindingValue, int>), "Invoke", (target, args) => { ((Action<CallContext, ImageOptions, bool, BindingValue, int>)target)((CallContext)args[0], (ImageOptions)args[1], (bool)args[2], (BindingValue)args[3], (int)args[4]); return null; }, new[] { typeof(CallContext), typeof(ImageOptions), typeof(bool), typeof(BindingValue), typeof(int) });
        ReflectionRegistry.AddGetter<object>(typeof(SelectableList<ListItem<object>>), "ItemsSource", true, target => ((SelectableList<ListItem<object>>)target).ItemsSource);
        ReflectionRegistry.AddGetter<object>(typeof(MenuAction), "Name", true, target => ((MenuAction)target).Name);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, MenuAction, string>), "Invoke", (target, args) => { ((Action<CallContext, MenuAction, string>)target)((CallContext)args[0], (MenuAction)args[1], (string)args[2]); return null; }, new[] { typeof(CallContext), typeof(MenuAction), typeof(string) });
        ReflectionRegistry.AddGetter<object>(typeof(MenuAction), "Parameter", true, target => ((MenuAction)target).Parameter);
        ReflectionRegistry.AddGetter<object>(typeof(MenuAction), "Command", true, target => ((MenuAction)target).Command);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, bool>), "Invoke", (target, args) => ((Func<CallContext, bool>)target)((CallContext)args[0]), new[] { typeof(CallContext) });
        ReflectionRegistry.AddConstructor(typeof(CoinItemContext), args => new CoinItemContext((IWalletProvider)args[0], (IBalanceProvider)args[1], (PageOptions)args[2]), new[] { typeof(IWalletProvider), typeof(IBalanceProvider), typeof(PageOptions) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "DrawerTitle", true, target => ((ContextFourteen)target).DrawerTitle);
        // There is one Invoke entry per closed Func type. With ContextFourteen or ContextEight in
        // the first context slot, and ContextFourteen, ContextEight, DrawerPageContext or
        // ContextFifteen in the second, there are eight distinct delegate types. Four are
        // registered here and four near the SearchText entries below. Each second-slot type also
        // has its own DrawerTitle getter.
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextFourteen, ContextFourteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextFourteen, ContextFourteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextFourteen)args[1], (ContextFourteen)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextFourteen), typeof(ContextFourteen), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextEight), "DrawerTitle", true, target => ((ContextEight)target).DrawerTitle);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextFourteen, ContextEight, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextFourteen, ContextEight, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextFourteen)args[1], (ContextEight)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextFourteen), typeof(ContextEight), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddGetter<object>(typeof(DrawerPageContext), "DrawerTitle", true, target => ((DrawerPageContext)target).DrawerTitle);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextFourteen, DrawerPageContext, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextFourteen, DrawerPageContext, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextFourteen)args[1], (DrawerPageContext)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextFourteen), typeof(DrawerPageContext), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFifteen), "DrawerTitle", true, target => ((ContextFifteen)target).DrawerTitle);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextFourteen, ContextFifteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextFourteen, ContextFifteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextFourteen)args[1], (ContextFifteen)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextFourteen), typeof(ContextFifteen), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, Android.Widget.Button>), "Invoke", (target, args) => { ((Action<CallContext, Android.Widget.Button>)target)((CallContext)args[0], (Android.Widget.Button)args[1]); return null; }, new[] { typeof(CallContext), typeof(Android.Widget.Button) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, InflaterSelector>), "Invoke", (target, args) => ((Func<CallContext, InflaterSelector>)target)((CallContext)args[0]), new[] { typeof(CallContext) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextEight), "SelectedItem", true, target => ((ContextEight)target).SelectedItem);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, WalletDetailsContext, bool>), "Invoke", (target, args) => ((Func<CallContext, WalletDetailsContext, bool>)target)((CallContext)args[0], (WalletDetailsContext)args[1]), new[] { typeof(CallContext), typeof(WalletDetailsContext) });
        ReflectionRegistry.AddGetter<object>(typeof(GroupedListContext<IIdentifiable, IIdentifiable>), "NoDataMessage", true, target => ((GroupedListContext<IIdentifiable, IIdentifiable>)target).NoDataMessage);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, ImageOptions, bool>), "Invoke", (target, args) => { ((Action<CallContext, ImageOptions, bool>)target)((CallContext)args[0], (ImageOptions)args[1], (bool)args[2]); return null; }, new[] { typeof(CallContext), typeof(ImageOptions), typeof(bool) });
        ReflectionRegistry.AddConstructor(typeof(Android.Views.View), args => new Android.Views.View((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V4.Widget.NestedScrollView), args => new Android.Support.V4.Widget.NestedScrollView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        // The nested ExportInfo.Entry setter casts the value to string. Its flag is false,
        // matching the StoredValue, StoredItem and PinAttempt entries.
        ReflectionRegistry.AddSetter<object>(typeof(ExportInfo.Entry), "Name", false, (target, value) => ((ExportInfo.Entry)target).Name = (string)value);
        ReflectionRegistry.AddGetter<object>(typeof(LanguageOption), "Name", true, target => ((LanguageOption)target).Name);
        ReflectionRegistry.AddGetter<object>(typeof(CurrencyOption), "Name", true, target => ((CurrencyOption)target).Name);
        ReflectionRegistry.AddGetter<object>(typeof(SortOption), "Name", true, target => ((SortOption)target).Name);
        ReflectionRegistry.AddGetter<object>(typeof(ThemeOption), "Name", true, target => ((ThemeOption)target).Name);
        // The Content and Id setters for StoredValue are registered here, and their getters
        // further down. Both members are string-typed, so a value written through one entry reads
        // back through the other.
        ReflectionRegistry.AddSetter<object>(typeof(StoredValue), "Content", false, (target, value) => ((StoredValue)target).Content = (string)value);
        ReflectionRegistry.AddSetter<object>(typeof(StoredValue), "Id", false, (target, value) => ((StoredValue)target).Id = (string)value);
        ReflectionRegistry.AddConstructor(typeof(Dictionary<string, decimal>), args => new Dictionary<string, decimal>(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.View.Menu.ActionMenuItemView), args => new Android.Support.V7.View.Menu.ActionMenuItemView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(SelnerexMobile.JavaSupport.EasySwipeMenuLayout), args => new SelnerexMobile.JavaSupport.EasySwipeMenuLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextFourteen), "OpenWalletCommand", true, target => ((ContextFourteen)target).OpenWalletCommand);
        ReflectionRegistry.AddGetter<object>(typeof(CoinItemContext), "Coin", true, target => ((CoinItemContext)target).Coin);
        ReflectionRegistry.AddGetter<object>(typeof(CoinItemContext), "Balance", true, target => ((CoinItemContext)target).Balance);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "KiloFormat6NoSymbol", true, target => ((AmountFormat)target).KiloFormat6NoSymbol);
        ReflectionRegistry.AddGetter<object>(typeof(CoinItemContext), "DefaultCoinBalance", true, target => ((CoinItemContext)target).DefaultCoinBalance);
        ReflectionRegistry.AddConstructor(typeof(List<string>), args => new List<string>(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddGetter<object>(typeof(CoinItemContext), "CurrencyBalance", true, target => ((CoinItemContext)target).CurrencyBalance);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "CurrencyKiloFormat", true, target => ((AmountFormat)target).CurrencyKiloFormat);
        ReflectionRegistry.AddConstructor(typeof(HashSet<string>), args => new HashSet<string>(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddGetter<object>(typeof(CoinItemContext), "IsReadOnly", true, target => ((CoinItemContext)target).IsReadOnly);
        ReflectionRegistry.AddConstructor(typeof(List<JsonObject>), args => new List<JsonObject>(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddConstructor(typeof(JsonObject), args => new JsonObject(), CompletedTask.Empty<Type>());
        ReflectionRegistry.AddGetter<object>(typeof(StoredValue), "Content", false, target => ((StoredValue)target).Content);
        ReflectionRegistry.AddGetter<object>(typeof(StoredValue), "Id", false, target => ((StoredValue)target).Id);
        ReflectionRegistry.AddGetter<object>(typeof(SelectionContext), "SelectItemCommand", true, target => ((SelectionContext)target).SelectItemCommand);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, ItemSource<ListItem<object>>, ContextEight>), "Invoke", (target, args) => { ((Action<CallContext, ItemSource<ListItem<object>>, ContextEight>)target)((CallContext)args[0], (ItemSource<ListItem<object>>)args[1], (ContextEight)args[2]); return null; }, new[] { typeof(CallContext), typeof(ItemSource<ListItem<object>>), typeof(ContextEight) });
        ReflectionRegistry.AddConstructor(typeof(WalletDetailsContext), args => new WalletDetailsContext((ITokenProvider)args[0], (PageOptions)args[1]), new[] { typeof(ITokenProvider), typeof(PageOptions) });
        ReflectionRegistry.AddSetter<object>(typeof(StoredItem), "Content", false, (target, value) => ((StoredItem)target).Content = (string)value);
        ReflectionRegistry.AddSetter<object>(typeof(StoredItem), "Id", false, (target, value) => ((StoredItem)target).Id = (string)value);
        ReflectionRegistry.AddGetter<object>(typeof(StoredItem), "Content", false, target => ((StoredItem)target).Content);
        ReflectionRegistry.AddGetter<object>(typeof(StoredItem), "Id", false, target => ((StoredItem)target).Id);
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "RefreshCommand", true, target => ((WalletDetailsContext)target).RefreshCommand);
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "TotalValue", true, target => ((WalletDetailsContext)target).TotalValue);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "KiloFormat8NoSymbol", true, target => ((AmountFormat)target).KiloFormat8NoSymbol);
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "ReceiveCommand", true, target => ((WalletDetailsContext)target).ReceiveCommand);
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "Items", true, target => ((WalletDetailsContext)target).Items);
        ReflectionRegistry.AddGetter<object>(typeof(ObservableList<TransactionItem>), "Count", true, target => ((ObservableList<TransactionItem>)target).Count);
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "FilterableItems", true, target => ((WalletDetailsContext)target).FilterableItems);
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "NoDataMessage", true, target => ((WalletDetailsContext)target).NoDataMessage);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, ImageOptions, bool, int>), "Invoke", (target, args) => { ((Action<CallContext, ImageOptions, bool, int>)target)((CallContext)args[0], (ImageOptions)args[1], (bool)args[2], (int)args[3]); return null; }, new[] { typeof(CallContext), typeof(ImageOptions), typeof(bool), typeof(int) });
        ReflectionRegistry.AddGetter<object>(typeof(WalletDetailsContext), "ErrorMessage", true, target => ((WalletDetailsContext)target).ErrorMessage);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, IconOptions, bool>), "Invoke", (target, args) => { ((Action<CallContext, IconOptions, bool>)target)((CallContext)args[0], (IconOptions)args[1], (bool)args[2]); return null; }, new[] { typeof(CallContext), typeof(IconOptions), typeof(bool) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextEight), "MenuItems", true, target => ((ContextEight)target).MenuItems);
        ReflectionRegistry.AddGetter<object>(typeof(Android.Widget.TextView), "Hint", true, target => ((Android.Widget.TextView)target).Hint);
        ReflectionRegistry.AddSetter<object>(typeof(Android.Widget.TextView), "Hint", true, (target, value) => ((Android.Widget.TextView)target).Hint = (string)value);
        // Text changes use the standard EventHandler<TextChangedEventArgs> rather than a
        // TypedEventHandler. This factory and the add_TextChanged entry on the next line must both
        // use that exact delegate type.
        ReflectionRegistry.AddDelegateFactory(typeof(WeakEventListener), "Raise", typeof(EventHandler<Android.Text.TextChangedEventArgs>), listener => new EventHandler<Android.Text.TextChangedEventArgs>(((WeakEventListener)listener).Raise<Android.Text.TextChangedEventArgs>), new[] { typeof(object), typeof(Android.Text.TextChangedEventArgs) });
        ReflectionRegistry.AddMethod(typeof(Android.Widget.TextView), "add_TextChanged", (target, args) => { ((Android.Widget.TextView)target).TextChanged += (EventHandler<Android.Text.TextChangedEventArgs>)args[0]; return null; }, new[] { typeof(EventHandler<Android.Text.TextChangedEventArgs>) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextEight), "SearchText", true, target => ((ContextEight)target).SearchText);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, string, bool>), "Invoke", (target, args) => ((Func<CallContext, string, bool>)target)((CallContext)args[0], (string)args[1]), new[] { typeof(CallContext), typeof(string) });
        ReflectionRegistry.AddGetter<object>(typeof(GroupedListContext<IIdentifiable, IIdentifiable>), "DisplayName", true, target => ((IHasDisplayName)(GroupedListContext<IIdentifiable, IIdentifiable>)target).DisplayName);
        ReflectionRegistry.AddGetter<object>(typeof(GroupedListContext<IIdentifiable, IIdentifiable>), "HasItems", true, target => ((GroupedListContext<IIdentifiable, IIdentifiable>)target).HasItems);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextEight, ContextFourteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextEight, ContextFourteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextEight)args[1], (ContextFourteen)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextEight), typeof(ContextFourteen), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextEight, ContextEight, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextEight, ContextEight, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextEight)args[1], (ContextEight)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextEight), typeof(ContextEight), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextEight, DrawerPageContext, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextEight, DrawerPageContext, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextEight)args[1], (DrawerPageContext)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextEight), typeof(DrawerPageContext), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, ContextEight, ContextFifteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>), "Invoke", (target, args) => ((Func<CallContext, ContextEight, ContextFifteen, Android.Support.V7.Widget.AppCompatTextView, Android.Graphics.Color>)target)((CallContext)args[0], (ContextEight)args[1], (ContextFifteen)args[2], (Android.Support.V7.Widget.AppCompatTextView)args[3]), new[] { typeof(CallContext), typeof(ContextEight), typeof(ContextFifteen), typeof(Android.Support.V7.Widget.AppCompatTextView) });
        ReflectionRegistry.AddGetter<object>(typeof(ContextEight), "OpenItemCommand", true, target => ((ContextEight)target).OpenItemCommand);
        ReflectionRegistry.AddGetter<object>(typeof(AppItem), "Icon", true, target => ((AppItem)target).Icon);
        ReflectionRegistry.AddGetter<object>(typeof(AppItem), "Name", true, target => ((AppItem)target).Name);
        ReflectionRegistry.AddGetter<object>(typeof(AppItem), "Description", true, target => ((AppItem)target).Description);
        ReflectionRegistry.AddGetter<object>(typeof(AppItem), "TotalItemsDisplay", true, target => ((AppItem)target).TotalItemsDisplay);
        ReflectionRegistry.AddGetter<object>(typeof(AppItem), "Balance", true, target => ((AppItem)target).Balance);
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "Item", true, target => ((AmountFormat)target).Item);
        ReflectionRegistry.AddMethod(typeof(Func<CallContext, IPrivateKeyExport, bool>), "Invoke", (target, args) => ((Func<CallContext, IPrivateKeyExport, bool>)target)((CallContext)args[0], (IPrivateKeyExport)args[1]), new[] { typeof(CallContext), typeof(IPrivateKeyExport) });
        ReflectionRegistry.AddGetter<object>(typeof(AmountFormat), "CoinKiloFormat6", true, target => ((AmountFormat)target).CoinKiloFormat6);
        // With the getter registered earlier and this string-casting setter, both reading and
        // writing ContextEight.SearchText go through registry entries.
        ReflectionRegistry.AddSetter<object>(typeof(ContextEight), "SearchText", true, (target, value) => ((ContextEight)target).SearchText = (string)value);
        ReflectionRegistry.AddMethod(typeof(Action<CallContext, ItemSource<ListItem<object>>, ContextFourteen>), "Invoke", (target, args) => { ((Action<CallContext, ItemSource<ListItem<object>>, ContextFourteen>)target)((CallContext)args[0], (ItemSource<ListItem<object>>)args[1], (ContextFourteen)args[2]); return null; }, new[] { typeof(CallContext), typeof(ItemSource<ListItem<object>>), typeof(ContextFourteen) });
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.View.Menu.ListMenuItemView), args => new Android.Support.V7.View.Menu.ListMenuItemView((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
        ReflectionRegistry.AddConstructor(typeof(WelcomeContext), args => new WelcomeContext((IWalletProvider)args[0], (IImportService)args[1]), new[] { typeof(IWalletProvider), typeof(IImportService) });
        ReflectionRegistry.AddGetter<object>(typeof(PinAttempt), "AttemptCount", false, target => ((PinAttempt)target).AttemptCount);
        ReflectionRegistry.AddGetter<object>(typeof(PinAttempt), "Content", false, target => ((PinAttempt)target).Content);
        // PinAttempt's Id and AttemptCount setters cast with (int), which unboxes. The value must
        // be a boxed int exactly: a boxed long or a string throws InvalidCastException, and null
        // throws NullReferenceException.
        ReflectionRegistry.AddSetter<object>(typeof(PinAttempt), "Id", false, (target, value) => ((PinAttempt)target).Id = (int)value);
        ReflectionRegistry.AddSetter<object>(typeof(PinAttempt), "AttemptCount", false, (target, value) => ((PinAttempt)target).AttemptCount = (int)value);
        ReflectionRegistry.AddSetter<object>(typeof(PinAttempt), "Content", false, (target, value) => ((PinAttempt)target).Content = (string)value);
        // These three WelcomeContext command getters pair with the constructor registered just
        // above, which takes IWalletProvider and IImportService in that order.
        ReflectionRegistry.AddGetter<object>(typeof(WelcomeContext), "NewWalletCommand", true, target => ((WelcomeContext)target).NewWalletCommand);
        ReflectionRegistry.AddGetter<object>(typeof(WelcomeContext), "ImportWalletCommand", true, target => ((WelcomeContext)target).ImportWalletCommand);
        ReflectionRegistry.AddGetter<object>(typeof(WelcomeContext), "WatchWalletCommand", true, target => ((WelcomeContext)target).WatchWalletCommand);
        // AlertDialogLayout uses the same (Context, IAttributeSet) constructor shape as the other
        // views. It also appears in RegisterViewTypes under its full Java class name.
        ReflectionRegistry.AddConstructor(typeof(Android.Support.V7.Widget.AlertDialogLayout), args => new Android.Support.V7.Widget.AlertDialogLayout((Android.Content.Context)args[0], (Android.Util.IAttributeSet)args[1]), new[] { typeof(Android.Content.Context), typeof(Android.Util.IAttributeSet) });
    }

    /// <summary>
    /// Registers which view type shows each context type. Every entry is a ViewMappingItem holding
    /// a context type, a view type, a name string and null. The targets are MainActivity,
    /// StartupActivity, ContentFragment, ScreenFragment, DialogFragmentView and OverlayView. This
    /// method is public and takes the provider as a parameter, unlike the private steps that
    /// Initialize runs.
    /// </summary>
    public static void RegisterTypeMappings(IViewMappingProvider mappingProvider)
    {
        // Only four context types map to activities: SelectionContext, WelcomeContext and SyncTask
        // go to MainActivity, and ResumablePage goes to StartupActivity. All the rest map to
        // fragments, dialog views or the overlay.
        mappingProvider.AddMapping(new ViewMappingItem(typeof(SelectionContext), typeof(MainActivity), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(WelcomeContext), typeof(MainActivity), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyThree), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyFour), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyFive), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtySix), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyThree), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyFour), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtySeven), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ResumablePage), typeof(StartupActivity), "", null));
        // ContextTwentyTwo maps to ContentFragment under the empty name here, and again to
        // ScreenFragment under childView below. The name string is what separates two mappings for
        // the same context type.
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEighteen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyEight), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyNine), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextForty), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyOne), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyThree), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyFour), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyFive), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyTwo), typeof(ScreenFragment), "childView", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(PrimaryActionContext), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyOne), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ListWithHeaderContext), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ListContext), typeof(ScreenFragment), "", null));
        // Entries are not grouped by view kind; DialogFragmentView mappings recur at intervals
        // through the list, so look up a context type by name when changing its mapping.
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortySix), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixteen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentySix), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortySeven), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyEight), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentySeven), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFortyNine), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyFive), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyEight), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFourteen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFifteen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFifty), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyOne), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyThree), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyFour), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyFive), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEight), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextNine), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeven), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEleven), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftySix), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwentyNine), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftySeven), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirty), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(DrawerPageContext), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyEight), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFiftyNine), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixty), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyOne), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyThree), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyFour), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(SearchFieldContext), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(InputFieldContext), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyFive), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFive), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtySix), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtySeven), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyEight), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSixtyNine), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextFour), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventy), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyOne), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextOne), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwo), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThree), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyThree), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyFour), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(SyncTask), typeof(MainActivity), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(PageLoader), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextThirtyOne), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextTwelve), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyFive), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventySix), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventySeven), typeof(DialogFragmentView), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyEight), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventyNine), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEighty), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEightyOne), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEightyTwo), typeof(ContentFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextNineteen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSeventeen), typeof(ScreenFragment), "", null));
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextSix), typeof(ScreenFragment), "", null));
        // This is the only mapping whose view type is OverlayView.
        mappingProvider.AddMapping(new ViewMappingItem(typeof(ContextEightyThree), typeof(OverlayView), "", null));
    }

    /// <summary>
    /// Registers layout names for view types in ViewTypeRegistry&lt;View&gt;.Instance. Short names
    /// such as TextView go through AddAlias, and full Java class names such as
    /// android.support.v7.widget.ViewStubCompat go through Add. Some short names, such as
    /// RadioButton, ProgressBar and most custom layouts near the end, also use Add. One dotted
    /// name, for SwitchCompat, uses AddAlias.
    /// </summary>
    private static void RegisterViewTypes(IModuleContext context)
    {
        // NestedScrollView and Space are each registered twice: once under a short alias and once
        // under their full android.support.v4.widget name. Both spellings point to the same type.
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("NestedScrollView", typeof(Android.Support.V4.Widget.NestedScrollView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("RelativeLayout", typeof(Android.Widget.RelativeLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("ImageView", typeof(Android.Widget.ImageView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("TextView", typeof(Android.Widget.TextView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("AppCompatTextView", typeof(Android.Support.V7.Widget.AppCompatTextView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("Button", typeof(Android.Widget.Button));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("CoordinatorLayout", typeof(Android.Support.Design.Widget.CoordinatorLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("AppBarLayout", typeof(Android.Support.Design.Widget.AppBarLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("AppBarLayoutEx", typeof(SelnerexMobile.JavaSupport.AppBarLayoutEx));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("Toolbar", typeof(Android.Support.V7.Widget.Toolbar));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("LinearLayout", typeof(Android.Widget.LinearLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("ViewStub", typeof(Android.Views.ViewStub));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("FrameLayout", typeof(Android.Widget.FrameLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.FitWindowsLinearLayout", typeof(Android.Support.V7.Widget.FitWindowsLinearLayout));
        // ViewStubCompat and ContentFrameLayout, registered here under their full Java names, also
        // have (Context, IAttributeSet) constructor entries in RegisterAccessors.
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.ViewStubCompat", typeof(Android.Support.V7.Widget.ViewStubCompat));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.ContentFrameLayout", typeof(Android.Support.V7.Widget.ContentFrameLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("RecyclerView", typeof(Android.Support.V7.Widget.RecyclerView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("View", typeof(Android.Views.View));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("EditText", typeof(Android.Widget.EditText));
        // The SwipeRefreshLayout alias is registered for the custom SwipeRefreshLayoutEx type, not
        // for the support-library class with that name.
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("SwipeRefreshLayout", typeof(SelnerexMobile.JavaSupport.SwipeRefreshLayoutEx));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.view.menu.ActionMenuItemView", typeof(Android.Support.V7.View.Menu.ActionMenuItemView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("CheckBox", typeof(Android.Widget.CheckBox));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("ScrollView", typeof(Android.Widget.ScrollView));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("Space", typeof(Android.Support.V4.Widget.Space));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("FrameLayoutFitsSystemWindows", typeof(SelnerexMobile.JavaSupport.FrameLayoutFitsSystemWindows));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("SecureFrameLayout", typeof(SelnerexMobile.JavaSupport.SecureFrameLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("DrawerLayout", typeof(Android.Support.V4.Widget.DrawerLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.view.menu.ListMenuItemView", typeof(Android.Support.V7.View.Menu.ListMenuItemView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.FitWindowsFrameLayout", typeof(Android.Support.V7.Widget.FitWindowsFrameLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.AlertDialogLayout", typeof(Android.Support.V7.Widget.AlertDialogLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.DialogTitle", typeof(Android.Support.V7.Widget.DialogTitle));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v4.widget.Space", typeof(Android.Support.V4.Widget.Space));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v4.widget.NestedScrollView", typeof(Android.Support.V4.Widget.NestedScrollView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.ButtonBarLayout", typeof(Android.Support.V7.Widget.ButtonBarLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("FloatingActionButton", typeof(Android.Support.Design.Widget.FloatingActionButton));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("android.support.v7.widget.SwitchCompat", typeof(Android.Support.V7.Widget.SwitchCompat));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("SingleLineEditText", typeof(SelnerexMobile.JavaSupport.SingleLineEditText));
        ViewTypeRegistry<Android.Views.View>.Instance.AddAlias("SeekBar", typeof(Android.Widget.SeekBar));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.ActionBarContextView", typeof(Android.Support.V7.Widget.ActionBarContextView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("android.support.v7.widget.ActionMenuView", typeof(Android.Support.V7.Widget.ActionMenuView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("RadioButton", typeof(Android.Widget.RadioButton));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("SecureEditText", typeof(SelnerexMobile.JavaSupport.SecureEditText));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("ProgressBar", typeof(Android.Widget.ProgressBar));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("CoordinatorLayoutFitsSystemWindows", typeof(SelnerexMobile.JavaSupport.CoordinatorLayoutFitsSystemWindows));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("DialogView", typeof(SelnerexMobile.JavaSupport.DialogView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("AutoLinearLayout", typeof(SelnerexMobile.JavaSupport.AutoLinearLayout));
        // The registered name SwipeMenuLayout differs from the class EasySwipeMenuLayout, while
        // the constructor entry in RegisterAccessors is keyed by the class itself.
        ViewTypeRegistry<Android.Views.View>.Instance.Add("SwipeMenuLayout", typeof(SelnerexMobile.JavaSupport.EasySwipeMenuLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("SecureTextView", typeof(SelnerexMobile.JavaSupport.SecureTextView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("CollapsingToolbarLayout", typeof(Android.Support.Design.Widget.CollapsingToolbarLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("SecureNestedScrollView", typeof(SelnerexMobile.JavaSupport.SecureNestedScrollView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("HeaderImageView", typeof(SelnerexMobile.JavaSupport.HeaderImageView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("TabLayout", typeof(Android.Support.Design.Widget.TabLayout));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("ViewPager", typeof(Android.Support.V4.View.ViewPager));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("CardView", typeof(Android.Support.V7.Widget.CardView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("TextViewEx", typeof(SelnerexMobile.JavaSupport.TextViewEx));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("CameraViewEx", typeof(SelnerexMobile.JavaSupport.CameraViewEx));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("VideoView", typeof(Android.Widget.VideoView));
        ViewTypeRegistry<Android.Views.View>.Instance.Add("WebView", typeof(Android.Webkit.WebView));
    }

    /// <summary>
    /// This is the module initialization callback handed to WalletApplication in
    /// CreateBootstrapper. ConfigureBinding runs first, so compiled accessors and delegates are
    /// switched on before RegisterAccessors adds the hand-written entries and
    /// GeneratedBindings.Register adds the generated ones. Converters and view type names are
    /// registered after those. Every step receives the same context.
    /// </summary>
    public static void Initialize(IModuleContext context)
    {
        ConfigureBinding(context);
        RegisterAccessors(context);
        GeneratedBindings.Register(context);
        RegisterConverters(context);
        RegisterViewTypes(context);
    }
}
