/*
 * Static Android helpers that size, style, and wire up views, read display metrics, handle the
 * soft keyboard, popups and drawers, find the current activity, ask for runtime permissions, and
 * convert values for data binding. Most entry points are extension methods called directly on
 * views, view models or values. They share lazily filled static caches: screen widths, the DApp
 * image height, parsed colors, two icon drawables, the medium typeface and the version string.
 * Each cache is filled on first use and kept for the life of the process. IsAlive guards most
 * calls that touch a Java peer, because the peer may already be disposed when a delayed callback
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using SelnerexMobile.JavaSupport;
using Toolbar = Android.Support.V7.Widget.Toolbar;

[LorbeTo.Preserve(AllMembers = true, Conditional = true)]
public static partial class SvgViewExtensions
{
	/// <summary>
	/// Android resource identifiers for views, colors, a drawable and an animation. They go to
	/// FindViewById, ContextCompat.GetColor, SetBackgroundResource and AnimationUtils, so each must
	/// match the generated resource table.
	/// </summary>
	const int TitleTextId = 2131231005;
	const int DAppLayoutId = 2131230870;
	const int AppCountTextId = 2131230778;
	const int AppCountWideId = 2131230926;
	const int AppCountCenterId = 2131230927;
	const int LoaderImageId = 2131230791;
	const int CompletedImageId = 2131230792;
	const int BorderDrawableId = 2131165198;
	const int ProgressColorId = 2131034203;
	const int FingerprintTitleId = 2131230930;
	const int DrawerLayoutId = 2131230832;
	const int ErrorColorId = 2131034215;
	const int SecondaryTextColorId = 2131034213;
	const int PasswordAvailableColorId = 2131034211;
	const int CircleRotationAnimationId = 2130771982;
	/// <summary>
	/// Passed to RequestPermissions in CheckPermissionAsync as the request code.
	/// </summary>
	const int PermissionRequestCode = 1;

	/// <summary>
	/// Weak reference to the popup window that ClosePopup dismisses. Being weak, it does not keep a
	/// dismissed popup alive, so Target may be null.
	/// </summary>
	static WeakReference popupReference;
	/// <summary>
	/// Drawables built once on first use and then shared by every text view that shows them, so
	/// their color is fixed at creation.
	/// </summary>
	static Drawable validDrawable, refreshDrawable;
	/// <summary>
	/// Cached result of GetVersion; null means it has not been computed yet.
	/// </summary>
	static string version;

	/// <summary>
	/// Zero means not yet computed. The getters below fill each one on first call from the display
	/// metrics at that moment and never refresh it, even after a rotation.
	/// </summary>
	static int maxWidth, minWidth, dappImageHeight;
	/// <summary>
	/// Lazily created medium-weight sans-serif typeface, used by SetTextSize when isMedium is true.
	/// </summary>
	public static Typeface MediumTypeface
	{
		get
		{
			if (mediumTypeface == null)
			{
				try
				{
					mediumTypeface = Typeface.Create("sans-serif-medium", TypefaceStyle.Normal);
				}
				catch
				{
					// If the family cannot be created, the default typeface is cached instead, so
					// the creation is not retried on later calls.
					mediumTypeface = Typeface.Default;
				}
			}
			return mediumTypeface;
		}
	}
	static Typeface mediumTypeface;

	/// <summary>
	/// Read once during type initialization, so an application context must exist before any member
	/// of this class is first used.
	/// </summary>
	static readonly float density = Application.Context.Resources.DisplayMetrics.Density;
	static readonly Android.Animation.LayoutTransition layoutTransition = new Android.Animation.LayoutTransition();
	/// <summary>
	/// Caches the parse result for each color string, failures included (stored as null), so every
	/// distinct string is parsed at most once.
	/// </summary>
	static readonly Dictionary<string, Color?> colorCache = new Dictionary<string, Color?>();
	/// <summary>
	/// True on API level 26 and above.
	/// </summary>
	public static readonly bool isOreoOrLater = (int)Build.VERSION.SdkInt >= 26;
	/// <summary>
	/// Must stay below density, because static initializers run in textual order and DpToPx reads
	/// density; 12 dp at density 3.0 gives 36 px.
	/// </summary>
	static readonly float elevation = DpToPx(12f);

	/// <summary>
	/// Caps the width at half of the shorter screen side; for example, 1080 px gives 540 px.
	/// </summary>
	public static void SetMaxSettingWidth(this TextView view)
	{
		view.SetMaxWidth(GetMinWidth()/2);
	}

	public static void SetOvalOutline(this View view)
	{
		view.ClipToOutline = true;
		view.OutlineProvider = OvalOutlineProvider.Instance;
	}

	public static void EnableElevation(this View view, bool value)
	{
		view.Elevation = value ? elevation : 0;
	}

	/// <summary>
	/// Allows one line per newline plus one, so "a\nb" gets 2 lines. A null text skips this step
	/// and keeps the previous line limit but still clears the text.
	/// </summary>
	public static void SetMultilineText(this TextView textView, string text)
	{
		if (text != null)
			textView.SetMaxLines(text.Count(e => e == '\n') + 1);

		textView.Text = text;
		textView.SetTextSize(ComplexUnitType.Sp, 14);
	}

	/// <summary>
	/// Shows the address image as a left drawable when there is one. It writes either the supplied
	/// text or the resolved/plain address.
	/// </summary>
	public static void SetResolvedAddress(this TextView textView, IEthereumAddressViewModel address, bool domainOnly, string text = null)
	{
		if (address?.ImageSource == null)
		{
			// The tag slot acts as a marker. Clearing it makes any icon load still in flight from
			// an earlier call skip setting its drawable.
			textView.SetTag(2147483637, null);
			textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
		}
		else
		{
			textView.SetTag(2147483637, textView);
			SetSvgAsync(textView, (tv, drawable) =>
			{
				// Applies the drawable only if the marker is still set when the asynchronous load
				// completes.
				if (tv.GetTag(2147483637) != null)
					textView.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
			}, address.ImageSource, Colors.Available, DpToIntPx(14), 0);
		}

		// Supplied text takes priority over the address. When text is null or empty and address is
		// null, the else branch sets the text to that null or empty value.
		if (address != null && string.IsNullOrEmpty(text))
		{
			// With domainOnly, the text is set only when IsEns() is true; otherwise the view keeps
			// its current text.
			if (!domainOnly || address.ResolvedAddress.IsEns())
				textView.Text = address.ResolvedAddress.IsEns() ? address.ResolvedAddress : address.Address;
		}
		else
			textView.Text = text;
	}

	public static string GetFeeCoinFullFormat(this IFixedNumber fee)
	{
		return fee == null ? null : TaskRunner.FormatFull(fee);
	}

	public static string GetIcon(this IFixedNumber fee)
	{
		return (fee?.FormatMetadata as IImageViewModel)?.ImageSource;
	}

	public static void SetHorizontal(this RecyclerView recyclerView)
	{
		JavaSupportFacade.ScrollToTop(recyclerView);
	}

	/// <summary>
	/// Makes the view a square cell sized from the shorter screen side: at 1080 px, two columns and
	/// an 8 dp margin at density 3.0, width is 540 − 24 = 516 px. The height adds bottomPadding dp
	/// on top of that.
	/// </summary>
	public static void InitializeGrid(this View view, int margin, int columnCount = 2, int bottomPadding = 0)
	{
		var width = GetMinWidth()/columnCount - DpToIntPx(margin);
		view.LayoutParameters.Width = width;
		view.LayoutParameters.Height = width + DpToIntPx(bottomPadding);
	}

	public static void SetImage(this ImageView imageView, IImageViewModel image, int radius = 6)
	{
		JavaSupportFacade.LoadScaledImage(imageView, image?.ImageSource, imageView.LayoutParameters.Width, imageView.LayoutParameters.Height, (int)Colors.Surface, DpToIntPx(radius));
	}

	/// <summary>
	/// Flips the main field and forces the confirm field to the same state, so both stay in sync.
	/// It then swaps the eye icon to match.
	/// </summary>
	public static void TogglePasswordVisibility(this ImageView imageView, SecureEditText secureEdit, SecureEditText confirmPswEdit)
	{
		secureEdit.IsPassword = !secureEdit.IsPassword;
		confirmPswEdit.IsPassword = secureEdit.IsPassword;
		var svg = secureEdit.IsPassword ? "psw_hidden.svg" : "psw_visible.svg";
		imageView.SetSvg(svg, 22, 22);
	}

	/// <summary>
	/// Expects the layout to hold five Button children. The first two form one group and the rest
	/// form the other; the loops index all five slots of the array.
	/// </summary>
	public static void AnimateIntroButtons(this LinearLayout layout, bool isCryptoWallet)
	{
		var size = layout.ChildCount;
		var buttons = new Button[5];

		var count = 0;
		for (var i = 0; i < size; i++)
		{
			if (layout.GetChildAt(i) is Button button)
			{
				buttons[count++] = button;
				button.Animation?.Cancel();
			}
		}

		// For the non-crypto case, returns early when the first button is already visible, so the
		// same state does not replay its fade-in.
		if (buttons[0].Visibility == ViewStates.Gone == isCryptoWallet && !isCryptoWallet)
			return;

		var pos = 0;
		// The crypto case hides the first two buttons and fades in the remaining three. The other
		// case does the reverse, and the stagger index restarts at 0 for each group.
		if (isCryptoWallet)
		{
			for (var i = 0; i < 2; i++)
				Animate(buttons[i], true, pos++);

			pos = 0;
			for (var i = 2; i < buttons.Length; i++)
				Animate(buttons[i], false, pos++);

			return;
		}

		for (var i = 2; i < buttons.Length; i++)
			Animate(buttons[i], true, pos++);

		pos = 0;
		for (var i = 0; i < 2; i++)
			Animate(buttons[i], false, pos++);
	}

	/// <summary>
	/// When value is true the view is hidden at once. When false, it fades from 0 to 1 over 600 ms
	/// after index × 100 ms, so index 2 starts at 200 ms.
	/// </summary>
	static void Animate(View view, bool value, int index)
	{
		if (value)
		{
			view.Visibility = ViewStates.Gone;
			return;
		}

		view.Alpha = 0;
		view.Visibility = ViewStates.Visible;
		// Clearing the listener stops a listener left on the shared ViewPropertyAnimator from an
		// earlier animation from firing for this one.
		view.Animate().SetListener(null).Alpha(1).SetDuration(600).SetStartDelay(index*100).Start();
	}

	public static void SetListAssetOn(this TextView textView, Color color)
	{
		var text = ErrorReporter.Format(AppStrings.ListOn, new object[] { "enjinx.io" });
		// Colors only the trailing domain part of the formatted string, whose start is the total
		// length minus the domain length.
		JavaSupportFacade.StyleTextSpan(textView, (int)color, text, text.Length - "enjinx.io".Length, text.Length);
	}

	/// <summary>
	/// The id mapper and adapter are set up before the items are bound, so the binding fills an
	/// already configured list.
	/// </summary>
	public static void ConfigureDAppLoading(this RecyclerView recyclerView, IEnumerable items, string displayName, bool animated = true)
	{
		var textView = recyclerView.RootView.FindViewById<TextView>(TitleTextId);
		if (textView != null)
			textView.Text = displayName;
		recyclerView.Configure();
		recyclerView.SetAdapter(new CyclicPagerAdapter());
		if (animated)
			JavaSupportFacade.ScrollRecyclerBy(recyclerView, DAppLayoutId, CollectionHelper.Count(items));
		BindingHelpers.SetValue<ViewGroup, IEnumerable>(recyclerView, AttachedMembers.ViewGroupMembers.ItemsSource, items);
	}

	/// <summary>
	/// A null index does nothing, and a negative index only refreshes the list. Any other index is
	/// handled in a posted action tied to that position.
	/// </summary>
	public static void SetDAppSelectedIndex(this RecyclerView recyclerView, int? index, string displayName)
	{
		if (!index.HasValue)
			return;

		if (index.Value < 0)
		{
			JavaSupportFacade.RefreshRecyclerView(recyclerView);
			return;
		}

		JavaSupportFacade.PostRecyclerAction(recyclerView, index.Value, new Java.Lang.Runnable(() =>
		{
			// The action runs later, after the view may have been disposed.
			if (!recyclerView.IsAlive())
				return;

			var textView = recyclerView.RootView.FindViewById<TextView>(TitleTextId);
			if (textView != null)
				textView.Text = displayName;

			var apps = recyclerView.RootView.FindViewById(AppCountTextId);
			if (apps != null)
				apps.Visibility = ViewStates.Visible;

			apps = recyclerView.RootView.FindViewById(AppCountWideId);
			if (apps != null)
				apps.Visibility = ViewStates.Visible;

			apps = recyclerView.RootView.FindViewById(AppCountCenterId);
			if (apps != null)
				apps.Visibility = ViewStates.Visible;
		}));
	}

	/// <summary>
	/// Sizes the image as a square of GetDAppImgHeight() once. A zero minimum height marks a view
	/// that has not been sized yet, so recycled views keep their limits.
	/// </summary>
	public static void LoadDAppLoadingImage(this ImageView imageView, IImageViewModel item)
	{
		var height = GetDAppImgHeight();
		if (imageView.MinimumHeight == 0)
		{
			imageView.SetMinimumHeight(height);
			imageView.SetMinimumWidth(height);
			imageView.SetMaxHeight(height);
			imageView.SetMaxWidth(height);
		}
		JavaSupportFacade.LoadImageWithPlaceholder(imageView, item.ImageSource, height, 0, (int)Colors.Highlight, true);
	}

	public static void Init(this ViewPager pager)
	{
		pager.PageMargin = DpToIntPx(8);
	}

	/// <summary>
	/// Expects the loader and completed image views to be siblings of imageView under the same
	/// parent.
	/// </summary>
	public static void SetTransactionIcon(this ImageView imageView, bool isError, bool isPending)
	{
		var parent = (View)imageView.Parent;
		var loader = parent.FindViewById<ImageView>(LoaderImageId);
		var completed = parent.FindViewById<ImageView>(CompletedImageId);

		if (isPending)
		{
			imageView.Visibility = ViewStates.Gone;
			loader.Visibility = ViewStates.Visible;
			completed.Visibility = ViewStates.Visible;
			// Creates the rotation animation once per loader and reuses it from the dispatcher
			// store under this key.
			var animation = Dispatcher.Current().GetOrAdd<ImageView, Animation>(loader, "circleLoaderImageView",
				(imgView, state) => AnimationUtils.LoadAnimation(imgView.Context, CircleRotationAnimationId), null);
			loader.StartAnimation(animation);
		}
		else
		{
			imageView.Visibility = ViewStates.Visible;
			loader.Visibility = ViewStates.Gone;
			completed.Visibility = ViewStates.Gone;
			loader.ClearAnimation();
		}

		// The error icon is set even while pending, and the success icon only when neither flag is
		// set. A pending, non-error state leaves the hidden main image unchanged.
		if (isError)
			imageView.SetSvg("error.svg", 40, 40);
		else if (!isPending)
			imageView.SetSvg("success.svg", 40, 40);
	}

	/// <summary>
	/// Null gives the default color, Update gives the error color, and every other mode gives the
	/// accent color.
	/// </summary>
	public static Color GetNotificationColor(this NotificationActionMode? actionMode) =>
		!actionMode.HasValue ? Colors.Default : 
		actionMode == NotificationActionMode.Update ? Colors.Error : Colors.Accent;

	public static void SetExchangeSubtitle(this TextView textView, string error, IAddressSpec coin, bool hasBalance, string balance, string exchangeInfo)
	{
		// A non-empty error always wins. Otherwise the balance shows only when a coin is set and
		// hasBalance is true, and the exchange info shows in every other case.
		if (!string.IsNullOrEmpty(error))
		{
			textView.SetTextColor(Colors.Error);
			textView.Text = error;
			return;
		}

		textView.SetTextColor(Colors.Subtitle);
		if (coin != null && hasBalance)
			textView.Text = AppStrings.Balance + ": " + balance;
		else
			textView.Text = exchangeInfo;
	}

	public static void ShowKeyboard(this View aa, View view)
	{
		view.RequestFocus();
		ShowSoftKeyboard(view, ShowFlags.Implicit);
	}

	public static void HideKeyboard(this View view)
	{
		view.HideSoftKeyboard();
		if (view is EditText)
			view.ClearFocus();
	}

	/// <summary>
	/// Resets the style to Normal when changing the typeface. The color is changed only when one is
	/// given.
	/// </summary>
	public static void SetTextSize(this TextView textView, int size, bool isMedium, Color? textColor = null)
	{
		textView.SetTypeface(isMedium ? MediumTypeface : Typeface.Default, TypefaceStyle.Normal);
		textView.SetTextSize(ComplexUnitType.Sp, size);
		if (textColor != null)
			textView.SetTextColor(textColor.Value);
	}

	/// <summary>
	/// Selected cards use two fixed colors for the card and its first child. Unselected cards use
	/// the surface color for both.
	/// </summary>
	public static void SelectExchange(this CardView cardView, bool value)
	{
		var child = cardView.GetChildAt(0);
		Color back, child1;
		if (value)
		{
			back = Color.ParseColor("#21C0B7");
			child1 = Color.ParseColor("#DFFFFD");
		}
		else
		{
			back = Colors.Surface;
			child1 = Colors.Surface;
		}

		cardView.SetCardBackgroundColor((int)back);
		child.SetBackgroundColor(child1);
	}

	/// <summary>
	/// Caps the width at a third of the shorter screen side.
	/// </summary>
	public static void SetMaxBackupWidth(this TextView btn)
	{
		btn.SetMaxWidth(GetMinWidth()/3);
	}

	/// <summary>
	/// Polls every 1 ms until the current activity is non-null, not finishing and not a
	/// RootLayoutActivity. There is no timeout, so the task stays pending until such an activity
	/// appears.
	/// </summary>
	public static async Task<Activity> GetOrWaitCurrentActivityAsync()
	{
		var activity = ContextHelpers.GetCurrentActivity();
		while (activity == null || activity.IsFinishing || activity is RootLayoutActivity)
		{
			await Task.Delay(1);
			activity = ContextHelpers.GetCurrentActivity();
		}
		return activity;
	}

	public static void SetBusyCallback(this HeaderImageView imageView)
	{
		imageView.ImageCallback = BusyImageCallback.Instance;
	}

	/// <summary>
	/// With elevation, the view gets a solid background and 1 dp of elevation; primary selects the
	/// surface color and otherwise the primary color. Without elevation, a border drawable is used
	/// instead.
	/// </summary>
	public static void SetElevationOrBorder(this View view, bool primary = false)
	{
		if (ContextHelpers.UseElevation)
		{
			view.SetBackgroundColor(primary ? Colors.Surface : Colors.Primary);
			view.Elevation = DpToIntPx(1);
		}
		else
		{
			view.SetBackgroundResource(BorderDrawableId);
		}
	}

	public static bool IsAddressVisible(this ContextTwenty vm)
	{
		if (vm is ContextTen)
			return vm.Transaction.TxType == TransactionType.Send;
		if (vm is ContextNineteen || vm is ContextSix)
			return false;

		return true;
	}

	public static bool IsAmountVisible(this ContextTwenty vm)
	{
		if (vm is ContextTen vm1)
			return !vm1.IsFailed;
		if (vm is ContextSix)
			return false;

		return true;
	}

	public static void SetAppVersion(this TextView textView)
	{
		textView.Text = AppInfo.VersionNumber;
	}

	/// <summary>
	/// Empty input and unparsable strings both fall back to defaultColor, or to the icon color when
	/// no default is given. For example, "#FF0000" is parsed once and then served from the cache.
	/// </summary>
	public static Color ToColor(this string color, Color? defaultColor = null)
	{
		if (string.IsNullOrEmpty(color))
			return defaultColor ?? Colors.Icon;

		if (!colorCache.TryGetValue(color, out var data))
		{
			try
			{
				data = Color.ParseColor(color);
			}
			catch
			{
				data = null;
			}

			colorCache[color] = data;
		}

		return data ?? defaultColor ?? Colors.Icon;
	}

	/// <summary>
	/// A null item or one with no exported private key counts as read-only.
	/// </summary>
	public static bool IsReadOnly(this IBackupItemViewModel item)
	{
		if (item == null)
			return true;

		return CollectionHelper.IsNullOrEmpty(item.ExportedPrivateKey);
	}

	public static void UnderlineText(this TextView textView, string text)
	{
		textView.Text = text;
		JavaSupportFacade.ResetTextView(textView);
	}

	public static void SetExpandView(this ImageView imageView, TextViewEx textView, View expandView)
	{
		textView.SetExpandView(imageView, expandView);
	}

	public static void SetGradientDelay(this View view)
	{
		try
		{
			if (view.IsAlive())
				view.Animate().Alpha(1).SetDuration(150).SetStartDelay(500).Start();
		}
		catch
		{
			// ignored
		}
	}

	public static void SetEnabledEx(this SwipeRefreshLayout swipeRefresh, bool value)
	{
		ViewHelpers.SwipeRefresh.SetEnabled(swipeRefresh, value);
	}

	public static bool IsNotificationsVisible(this IWebViewHandle viewModel, int count)
	{
		return viewModel is ContextOne && count != 0;
	}

	/// <summary>
	/// A height of 0 pads by one image height. Otherwise the padding centers the image, for example
	/// (1920 − 648) / 2 = 636 px. The list then scrolls by the change in top padding so the visible
	/// content stays put.
	/// </summary>
	public static void SetDAppImgPadding(this RecyclerView recyclerView, int height)
	{
		int padding;
		if (height == 0)
			padding = GetDAppImgHeight();
		else
			padding = (height - GetDAppImgHeight())/2;
		var delta = recyclerView.PaddingTop - padding;
		recyclerView.SetPadding(recyclerView.PaddingLeft, padding, recyclerView.PaddingRight, padding);
		recyclerView.SmoothScrollBy(0, delta);
	}

	/// <summary>
	/// Cached at 60% of the shorter screen side, truncated; for example, 1080 px gives 648 px.
	/// </summary>
	public static int GetDAppImgHeight()
	{
		if (dappImageHeight == 0)
			dappImageHeight = (int)(GetMinWidth()*0.6);
		return dappImageHeight;
	}

	/// <summary>
	/// Uses the shorter display side, so the result is the same in portrait and landscape, as long
	/// as the first call is not made before metrics are available.
	/// </summary>
	public static int GetMinWidth()
	{
		if (minWidth == 0)
		{
			var metrics = Application.Context.Resources.DisplayMetrics;
			minWidth = System.Math.Min(metrics.WidthPixels, metrics.HeightPixels);
		}
		return minWidth;
	}

	/// <summary>
	/// In landscape mode the longer side is used, otherwise the current width. The orientation
	/// setting is read only on the first call.
	/// </summary>
	public static int GetMaxWidth()
	{
		if (maxWidth == 0)
		{
			var metrics = Application.Context.Resources.DisplayMetrics;
			if (EnumValue<OrientationMode>.AreEqual(Dispatcher.Current().GetSettings().GetOrientation(), OrientationMode.Landscape))
				maxWidth = System.Math.Max(metrics.WidthPixels, metrics.HeightPixels);
			else
				maxWidth = metrics.WidthPixels;
		}
		return maxWidth;
	}

	/// <summary>
	/// Empty text leaves the view unchanged.
	/// </summary>
	public static void SetAddressText(this TextView textView, string text)
	{
		if (string.IsNullOrEmpty(text))
			return;

		// Texts longer than 120 characters get 14 sp and keep their gravity and line limit.
		// Shorter texts are centered at 20 sp with auto-sizing between 12 and 20 sp in 1 sp steps,
		// on 1 line up to 42 characters or 4 lines above.
		if (text.Length > 120)
		{
			textView.SetTextSize(ComplexUnitType.Sp, 14);
		}
		else
		{
			textView.SetTextSize(ComplexUnitType.Sp, 20);
			textView.Gravity = GravityFlags.Center;
			textView.SetMaxLines(text.Length <= 42 ? 1 : 4);
			TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(textView, 12, 20, 1, (int)ComplexUnitType.Sp);
		}

		textView.Text = text;
	}

	/// <summary>
	/// Returns at once when an activity exists. Otherwise it waits for activity-ready events and
	/// completes on the first one that finds an activity.
	/// </summary>
	public static Task<Activity> GetCurrentActivityAsync()
	{
		var activity = ContextHelpers.GetCurrentActivity();
		if (activity == null)
		{
			var task = new TaskCompletionSource<Activity>();
			EventHandler handler = null;
			handler = (sender, args) =>
			{
				activity = ContextHelpers.GetCurrentActivity();
				if (activity == null)
					return;

				// The handler removes itself before completing the task, so later events do not
				// touch the finished source.
				ContextHelpers.RemoveActivityReadyHandler(handler);
				task.TrySetResult(activity);
			};
			ContextHelpers.AddActivityReadyHandler(handler);
			return task.Task;
		}

		return Task.FromResult(activity);
	}

	/// <summary>
	/// True keeps the view, gives it focus and hides the title. False removes the view from its
	/// parent, applies window insets to it and gives focus back to the visible title.
	/// </summary>
	public static void HideFingerPrintView(this View view, bool value)
	{
		var viewGroup = (ViewGroup)view?.Parent;
		if (viewGroup == null)
			return;

		var titleView = viewGroup.FindViewById(FingerprintTitleId);
		if (value)
		{
			JavaSupportFacade.IsOnline();
			view.RequestFocus();
			if (titleView != null)
			{
				titleView.ClearFocus();
				titleView.Visibility = ViewStates.Gone;
			}
		}
		else
		{
			viewGroup.RemoveView(view);
			ContextHelpers.ApplyWindowInsets(view, true, true, true);
			if (titleView != null)
			{
				titleView.Visibility = ViewStates.Visible;
				titleView.RequestFocus();
			}
		}
	}

	/// <summary>
	/// Only in full-screen mode and only inside an ActivityHost: the top padding becomes the status
	/// bar height while the other sides keep their padding.
	/// </summary>
	public static void SetTopPadding(this View view)
	{
		if (!ContextHelpers.IsFullScreen)
			return;

		var activity = ContextHelpers.GetActivity(view.Context) as ActivityHost;
		if (activity == null)
			return;

		view.SetPadding(view.PaddingLeft, activity.GetStatusBarHeight(), view.PaddingRight, view.PaddingBottom);
	}

	/// <summary>
	/// Takes the part before the first '-' of the returned string, so "abc-def" gives "abc". The
	/// result is cached after the first call.
	/// </summary>
	public static string GetVersion()
	{
		if (version == null)
		{
			var value = JavaSupportFacade.GetCacheDirectory();
			var index = value.IndexOf('-');
			version = value.Substring(0, index);
		}

		return version;
	}

	public static void Copy(this View view, string text)
	{
		if (text == null || view == null)
			return;

		JavaSupportFacade.SetViewTag(view, text);
		CollectionHelper.Show(Dispatcher.Resolve<ErrorType>(null), AppStrings.Copied, ErrorSeverity.Default, ErrorCategory.Default, null);
	}

	public static void SetProgressBarColor(this ProgressBar progressBar)
	{
		if (ContextHelpers.UseElevation)
			return;

		if (progressBar.IndeterminateDrawable != null)
		{
			var color = ContextCompat.GetColor(progressBar.Context, ProgressColorId);
			progressBar.IndeterminateDrawable.SetColorFilter(new Color(color), PorterDuff.Mode.SrcIn);
		}
	}

	/// <summary>
	/// Resolves true at once below API 23 or when the permission is already granted. Otherwise it
	/// starts a request and returns a task that stays pending until ActivityHost.PermissionSource
	/// receives a result.
	/// </summary>
	public static Task<bool> CheckPermissionAsync(this Activity activity, string permission, string toastMessage)
	{
		if ((int) Build.VERSION.SdkInt < 23 || activity.CheckSelfPermission(permission) == Permission.Granted)
			return CompletedTask.True;

		// Only one request is tracked, so any earlier request still pending is completed with
		// false before its source is replaced.
		ActivityHost.PermissionSource?.TrySetResult(false);
		var taskSource = new TaskCompletionSource<bool>();
		ActivityHost.PermissionSource = taskSource;
		activity.RequestPermissions(new[] { permission }, PermissionRequestCode);
		// On a false result, the toast message is shown if one was given.
		CollectionHelper.ContinueWith<bool>(taskSource.Task, task =>
		{
			if (!task.Result && !string.IsNullOrEmpty(toastMessage))
				CollectionHelper.Show(Dispatcher.Resolve<ErrorType>(null), toastMessage, ErrorSeverity.Elevated, ErrorCategory.Default, null);
		}, default(CancellationToken));
		return taskSource.Task;
	}

	public static void UpdateRefreshIcon(this TextView textView, bool hasRefresh)
	{
		if (!hasRefresh)
		{
			textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
			return;
		}

		// The sync icon is built once at 14 dp with a fixed gray color and then shared by every
		// text view.
		if (refreshDrawable == null)
			refreshDrawable = ToDrawable(JavaSupportFacade.CreateThumbnail("sync.svg", DpToIntPx(14), DpToIntPx(14)), Color.ParseColor("#787878"));
		textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, refreshDrawable, null);
	}

	public static Drawable ToDrawable(this Bitmap bmp, Color color)
	{
		return JavaSupportFacade.CreateRoundedBitmapDrawable(bmp, (int) color);
	}

	public static void SetAppTerms(this TextView txt)
	{
		JavaSupportFacade.ShrinkTextToFit(txt);
	}

	public static void ConfigureSelector(this RecyclerView recyclerView)
	{
		recyclerView.Configure();
		var snapHelper = new LinearSnapHelper();
		snapHelper.AttachToRecyclerView(recyclerView);
	}

	/// <summary>
	/// Installs an ObjectIdMapper as the binding item id mapper. Fixed size is on by default.
	/// </summary>
	public static void Configure(this RecyclerView recyclerView, bool fixedSize = true)
	{
		BindingHelpers.SetValue<object, HashableBase>(recyclerView, AttachedMembers.ObjectMembers.ItemIdMapper, new ObjectIdMapper());
		if (fixedSize)
			recyclerView.HasFixedSize = true;
	}

	public static void ConfigureGrid(this RecyclerView recyclerView, int columnCount = 2)
	{
		JavaSupportFacade.SetRecyclerPosition(recyclerView, columnCount);
		BindingHelpers.SetValue<object, HashableBase>(recyclerView, AttachedMembers.ObjectMembers.ItemIdMapper, new ObjectIdMapper());
		recyclerView.HasFixedSize = true;
	}

	public static void InvokeCommandCloseSwipe(this View view, ICommand command, object parameter = null)
	{
		(BindingServices.Current().FindParent(view, "EasySwipeMenuLayout", 1u) as EasySwipeMenuLayout)?.ResetStatus();
		command?.Execute(parameter);
	}

	/// <summary>
	/// For a ContextThirteen parameter, the command runs first and the drawer closes 300 ms later
	/// if it is still alive. In all other cases the drawer closes first, then the command runs.
	/// </summary>
	public static async void InvokeCommandCloseDrawer(this View view, ICommand command, object parameter = null)
	{
		var drawer = BindingServices.Current().FindParent(view, "DrawerLayout", 1u) as DrawerLayout;
		if (parameter is ContextThirteen && drawer != null && command != null)
		{
			command.Execute(parameter);
			await Task.Delay(300);
			if (drawer.IsAlive())
				drawer.CloseDrawers();

			return;
		}

		drawer?.CloseDrawers();
		command?.Execute(parameter);
	}

	/// <summary>
	/// Does nothing when canShow is false or the toolbar has an expanded action view.
	/// </summary>
	public static void ShowToolbarPopup(this Toolbar toolbar, string bind = null, bool canShow = true)
	{
		if (!canShow || toolbar.HasExpandedActionView)
			return;
		toolbar.ShowPopup(bind, toolbar: true);
	}

	public static void ShowSellInputPopup(this View view, bool ignore = false)
	{
		view.HideSoftKeyboard();
		ShowPopupCore(view, ignore, true, false, null, -view.Height, null, false, null, -1);
	}

	public static void ShowExchangePopup(this View view, object dataContext)
	{
		view.HideSoftKeyboard();
		ShowPopupCore(view, false, true, false, null, -view.Height, null, false, dataContext, -1);
	}

	/// <summary>
	/// The local callback is passed only when a binding string or a background is given; otherwise
	/// null is passed.
	/// </summary>
	public static void ShowPopup(this View view, string bind = null, bool ignore = false,
		bool wrapContentWidth = false, bool toolbar = false, int? margin = null, Color? background = null, bool ignoreDropDownApi = false)
	{
		void DelayAction(View v)
		{
			if (background != null)
				v.SetBackgroundColor(background.Value);
			if (bind != null)
				BindingBuilder.CreateBindingsFromString(v, bind, null, null);
		}

		ShowPopupCore(view, ignore, wrapContentWidth, toolbar, margin, 0,
			bind == null && background == null ? null : (Action<View>) DelayAction, ignoreDropDownApi, null, null);
	}

	/// <summary>
	/// Every child except the title is hidden or shown while the shared layout transition is
	/// active. The transition is detached after 300 ms, and any exception from that is swallowed.
	/// </summary>
	static async void SetToolbar(Toolbar toolbar, bool value)
	{
		if (!toolbar.IsAlive())
			return;

		toolbar.LayoutTransition = layoutTransition;
		var visibility = value ? ViewStates.Invisible : ViewStates.Visible;
		for (var i = 0; i < toolbar.ChildCount; i++)
		{
			var child = toolbar.GetChildAt(i);
			if (child.Id != TitleTextId)
				child.Visibility = visibility;
		}

		try
		{
			await Task.Delay(300);
			toolbar.LayoutTransition = null;
		}
		catch
		{
			// ignored
		}
	}

	/// <summary>
	/// When a popup was just dismissed, waits 100 ms before running the command.
	/// </summary>
	public static async void InvokeCommandClosePopup(this ICommand command, object parameter, bool closeDrawer = true)
	{
		if (ClosePopup(closeDrawer))
			await Task.Delay(100);
		command.Execute(parameter);
	}

	/// <summary>
	/// Returns true only when a live popup was showing and was dismissed. With closeDrawer, it also
	/// closes the drawer of the popup's activity when that drawer exists.
	/// </summary>
	public static bool ClosePopup(bool closeDrawer = true)
	{
		var popup = popupReference?.Target as PopupWindow;
		if (popup.IsAlive() && popup.IsShowing)
		{
			popup.Dismiss();
			if (closeDrawer)
			{
				var context = popup.ContentView?.Context;
				var drawer = context == null ? null : ContextHelpers.GetActivity(context)?.FindViewById(DrawerLayoutId);
				(drawer as DrawerLayout)?.CloseDrawers();
			}
			return true;
		}
		return false;
	}

	public static string FormatDisplayName(this ISdkPrivateKeyHolder importer)
	{
		return TaskRunner.FormatName(importer);
	}

	public static string FormatDisplayName(this NetworkType type)
	{
		return type.GetDisplayName();
	}

	public static string FormatDisplayName(this TransactionGroupType type)
	{
		return string.Format(AppStrings.TransactionGroup, ((EnumComparer<TransactionGroupType, int>)type).ToDisplayString());
	}

	/// <summary>
	/// The Tag field acts as a shown flag, so repeated ShowEx or HideEx calls are no-ops until the
	/// state changes.
	/// </summary>
	public static void ShowEx(this FloatingActionButton fab)
	{
		if (!fab.IsAlive() || fab.Tag != null)
			return;

		fab.Tag = fab;
		fab.Show();
	}

	public static void HideEx(this FloatingActionButton fab)
	{
		if (!fab.IsAlive() || fab.Tag == null)
			return;

		fab.Tag = null;
		JavaSupportFacade.SetupFloatingButton(fab);
	}

	public static void ClearText(this EditText editText)
	{
		if (editText != null)
			editText.Text = null;
	}

	/// <summary>
	/// Shows the keyboard for the focused view, if any. It has no effect when the activity or focus
	/// is gone.
	/// </summary>
	public static void ShowSoftKeyboard(this Activity activity)
	{
		if (!activity.IsAlive())
			return;

		var view = activity.CurrentFocus;
		if (view.IsAlive())
			view.ShowSoftKeyboard(ShowFlags.Implicit);
	}

	public static void HideSoftKeyboard(this Activity activity)
	{
		if (!activity.IsAlive())
			return;

		// Hides the keyboard only when the focused view still has a live window token, then clears
		// that focus.
		if (activity.GetSystemService(Context.InputMethodService) is InputMethodManager keyboard)
		{
			var token = activity.CurrentFocus?.WindowToken;
			if (token.IsAlive())
			{
				keyboard.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
				activity.CurrentFocus?.ClearFocus();
			}
		}
	}

	/// <summary>
	/// Skips anything that is not an EditText, is not alive, or is a SecureEditText.
	/// </summary>
	public static void ShowSoftKeyboardWindow(this View view, ShowFlags flags = ShowFlags.Implicit)
	{
		if (!(view is EditText) || !view.IsAlive() || view is SecureEditText)
			return;

		JavaSupportFacade.SetViewPadding(view, (int)flags);
	}

	public static void ShowSoftKeyboard(this View view, ShowFlags flags = ShowFlags.Implicit)
	{
		if (!(view is EditText) || !view.IsAlive() || view is SecureEditText)
			return;

		JavaSupportFacade.SetViewHeight(view, (int)flags);
	}

	public static void HideSoftKeyboard(this View view)
	{
		if (view.IsAlive())
			JavaSupportFacade.RemoveFromParent(view);
	}

	public static void Paste(this EditText editText)
	{
		JavaSupportFacade.MarkTextAsLink(editText);
	}

	public static void SetImageTintList(this ImageView imageView, Color? color)
	{
		JavaSupportFacade.SetImageAlpha(imageView, (int)color.GetValueOrDefault(), color.HasValue);
	}

	/// <summary>
	/// Zero short-circuits to zero. Other values are truncated toward zero: 14 dp at density 2.625
	/// gives 36.75, which becomes 36 px.
	/// </summary>
	public static int DpToIntPx(this int dipValue)
	{
		if (dipValue == 0)
			return 0;

		return (int)(dipValue*density);
	}

	public static int DpToIntPx(this float dipValue)
	{
		if (dipValue == 0)
			return 0;

		return (int)(dipValue*density);
	}

	public static float DpToPx(this float dipValue)
	{
		return dipValue*density;
	}

	/// <summary>
	/// A height of 0 means a square icon. Both sides are given in dp and converted to pixels.
	/// </summary>
	public static void SetSvg(this ImageView imageView, string name, int w, int h = 0)
	{
		if (imageView == null || string.IsNullOrEmpty(name))
			return;

		if (h == 0)
			h = w;

		JavaSupportFacade.SetImageSized(imageView, name, DpToIntPx(w), DpToIntPx(h));
	}

	/// <summary>
	/// Unlike the Dp variants below, this one passes w and h through without dp conversion.
	/// </summary>
	public static void SetSvgLeft(this TextView textView, string name, Color color, int w, int h = 0)
	{
		if (string.IsNullOrEmpty(name))
			textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
		else
			SetSvgAsync(textView, (tv, drawable) => tv.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null), name, color, w, h);
	}

	public static void SetSvgLeftDp(this TextView textView, string name, Color color, int w, int h = 0)
	{
		if (string.IsNullOrEmpty(name))
			textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
		else
			SetSvgAsync(textView, (tv, drawable) => tv.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null), name, color, DpToIntPx(w), DpToIntPx(h));
	}

	public static void SetSvgStartDp(this TextView textView, string name, Color color, int w, int h = 0)
	{
		if (string.IsNullOrEmpty(name))
			textView.SetCompoundDrawablesRelative(null, null, null, null);
		else
			SetSvgAsync(textView, (tv, drawable) => tv.SetCompoundDrawablesRelativeWithIntrinsicBounds(drawable, null, null, null), name, color, DpToIntPx(w), DpToIntPx(h));
	}

	public static void SetSvgRightDp(this TextView textView, string name, Color color, int w, int h = 0)
	{
		if (string.IsNullOrEmpty(name))
			textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
		else
			SetSvgAsync(textView, (tv, drawable) => tv.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawable, null), name, color, DpToIntPx(w), DpToIntPx(h));
	}

	/// <summary>
	/// Only Invalid shows text, in the error color, and stays hidden while the input is empty.
	/// Every other strength hides the view.
	/// </summary>
	public static void SetPasswordStrength(this TextView textView, PasswordStrength password, bool isEmpty)
	{
		string text;
		int res;
		switch (password)
		{
			case PasswordStrength.Invalid:
				text = AppStrings.TooShort;
				res = ErrorColorId;
				textView.Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;
				break;

			default:
				textView.Visibility = ViewStates.Gone;
				return;
		}

		textView.Text = text;
		textView.SetTextColor(new Color(ContextCompat.GetColor(textView.Context, res)));
	}

	public static void SetValidationColor(this TextView textView, IValidatableText text, bool isValid)
	{
		textView.SetValidationColor(text == null || text.IsEmpty(), isValid);
	}

	public static void SetValidationColor(this TextView textView, string text, bool isValid)
	{
		textView.SetValidationColor(string.IsNullOrEmpty(text), isValid);
	}

	/// <summary>
	/// The text flag means the input is empty. Empty takes precedence and uses the secondary color,
	/// then valid, then error.
	/// </summary>
	static void SetValidationColor(this TextView textView, bool text, bool isValid)
	{
		if (textView == null)
			return;
		
		int res;
		if (text)
			res = SecondaryTextColorId;
		else if (isValid)
			res = PasswordAvailableColorId;
		else
			res = ErrorColorId;

		textView.SetTextColor(new Color(ContextCompat.GetColor(textView.Context, res)));
		// The check icon follows isValid alone, even when the text is empty.
		if (isValid)
		{
			// Built once with the color resolved from the first caller's context and then shared
			// by every text view.
			if (validDrawable == null)
			{
				var size = DpToIntPx(18);
				validDrawable = ToDrawable(JavaSupportFacade.CreateThumbnail("done.svg", size, size), new Color(ContextCompat.GetColor(textView.Context, PasswordAvailableColorId)));
			}
			textView.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, validDrawable, null);
		}
		else
			textView.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, null, null);
	}

	/// <summary>
	/// A null reference or a zero handle means the Java peer no longer exists.
	/// </summary>
	public static bool IsAlive(this IJavaObject javaObject)
	{
		return javaObject != null && javaObject.Handle != System.IntPtr.Zero;
	}

	/// <summary>
	/// A null becomes the default instance for value types and null otherwise. Values already of
	/// the target type pass through.
	/// </summary>
	public static object Convert(MemberExpressionInfo member, Type type, object value)
	{
		if (value == null)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			return null;
		}

		if (type.IsInstanceOfType(value))
			return value;

		// IConvertible values are converted to the underlying type, so a target of int? with input
		// "5" yields the boxed int 5.
		if (value is IConvertible)
			return System.Convert.ChangeType(value, type.GetNonNullableType(), BindingServices.Current().Invoke());

		// A non-convertible value becomes its string form for string targets and is otherwise
		// returned as is.
		if (type == typeof(string))
			return value.ToString();
		return value;
	}

	/// <summary>
	/// Unwraps Nullable&lt;T&gt; to T, so int? becomes int; other types are returned unchanged.
	/// </summary>
	static Type GetNonNullableType(this Type type)
	{
		if (!type.IsNullableType())
			return type;
		return type.GetGenericArguments()[0];
	}

	static bool IsNullableType(this Type type)
	{
		return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Nullable<>);
	}

	/// <summary>
	/// A single shared instance, set as the outline provider by SetOvalOutline.
	/// </summary>
	sealed class OvalOutlineProvider : ViewOutlineProvider
	{
		public static readonly OvalOutlineProvider Instance = new OvalOutlineProvider();

		OvalOutlineProvider()
		{
		}

		/// <summary>
		/// The oval is computed from the view's current size on each call, so it follows later size
		/// changes.
		/// </summary>
		public override void GetOutline(View view, Outline outline)
		{
			outline.SetOval(0, 0, view.Width, view.Height);
		}
	}
}
