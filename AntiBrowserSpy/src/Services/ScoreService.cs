using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.Services;

/// <summary>
/// Keeps a score from 0 to 100 per browser and overall, with -1 meaning not installed. It is
/// recalculated on change events, and low-score reminder dates are kept in the settings.
/// </summary>
public sealed class ScoreService : IDisposable
{
    /// <summary>
    /// An installed browser scoring below 70 gets a reminder date. At 70 or above, the date is
    /// removed.
    /// </summary>
    private const int _scoreThreshold = 70;

    private readonly IMessageHub _messageHub;
    private readonly AppSettings _appSettings;
    private readonly IBrowserManagementService _browserManagementService;
    private readonly ExtensionGalleryViewModel _extensionGalleryViewModel;
    private readonly BackupService _backupService;
    private readonly GuardService _guardService;
    private readonly List<Guid> _subscriptions = new();
    private readonly List<BrowserViewModel> _browserViewModels = new();
    private readonly Dictionary<BrowserType, int> _scores = new();
    private int _overallScore;

    // has a maximum amount of 40 points to achieve
    public double SettingsScoreRatio { get; } = 40;

    // has a maximum amount of 40 points to achieve
    public double CleaningScoreRatio { get; } = 40;

    // has a maximum amount of 10 points to achieve
    public double BackupScoreRatio { get; } = 10;

    // has a maximum amount of 10 points to achieve
    public double StealthBrowserScoreRatio { get; } = 10;

    public ScoreService(IMessageHub messageHub, AppSettings appSettings, IBrowserManagementService browserManagementService,
        BackupService backupService, GuardService guardService, ExtensionGalleryViewModel extensionGalleryViewModel)
    {
        _messageHub = messageHub;
        _appSettings = appSettings;
        _browserManagementService = browserManagementService;
        _backupService = backupService;
        _guardService = guardService;
        _extensionGalleryViewModel = extensionGalleryViewModel;

        _subscriptions.Add(_messageHub.Subscribe<RefreshExtensionStatusEvent>(_ => UpdateScore(null)));
        _subscriptions.Add(_messageHub.Subscribe<RecommendationChangedEvent>(_ => UpdateScore(null)));
        _subscriptions.Add(_messageHub.Subscribe<SettingCountChangedEvent>(message => UpdateScore(message.BrowserType)));
        _subscriptions.Add(_messageHub.Subscribe<CleaningCountChangedEvent>(message => UpdateScore(message.BrowserType)));
        _subscriptions.Add(_messageHub.Subscribe<CleaningValueChangedEvent>(message => UpdateScore(message.BrowserType)));
        _subscriptions.Add(_messageHub.Subscribe<BackupChangedEvent>(message =>
        {
            foreach (var browserType in message.BrowserTypes)
            {
                UpdateScore(browserType);
            }
        }));
        _subscriptions.Add(_messageHub.Subscribe<IsInstalledChangedEvent>(message => UpdateScore(message.BrowserType)));

        Init();
    }

    /// <summary>
    /// A null value returns the overall score. A type not listed by GetAllBrowsers throws
    /// KeyNotFoundException.
    /// </summary>
    public int GetScoreForBrowserType(BrowserType? browserType)
    {
        return browserType.HasValue ? _scores[browserType.Value] : _overallScore;
    }

    public double CalculateBackupScore(List<BrowserViewModel> bvms)
    {
        return _backupService.HasCurrentBackup(bvms) ? BackupScoreRatio : 0;
    }

    public double CalculateStealthBrowserScore(List<BrowserViewModel> bvms)
    {
        return OptimizationHelper.IsExtensionActive(_extensionGalleryViewModel, ExtensionType.StealthBrowser, bvms) ? StealthBrowserScoreRatio : 0;
    }

    /// <summary>
    /// Example: 15 of 30 cleanings gives 15 / 30 * 40 = 20. A maximum of 0 yields 0 instead of
    /// dividing by zero.
    /// </summary>
    public double CalculateCleaningScore(List<BrowserViewModel> bvms)
    {
        CountHelper.CalculateCleaningCounts(bvms.ToList(), out var maximumCleaningCount, out _, out var initialCleaningCount);

        return maximumCleaningCount > 0 ? (double)initialCleaningCount / maximumCleaningCount * CleaningScoreRatio : 0;
    }

    /// <summary>
    /// Example: 9 of 12 settings gives 9 / 12 * 40 = 30. A maximum of 0 yields 0.
    /// </summary>
    public double CalculateSettingsScore(List<BrowserViewModel> bvms)
    {
        CountHelper.CalculateSettingCounts(bvms.ToList(), out var maximumSettingCount, out _, out var initialSettingCount);

        return maximumSettingCount > 0 ? (double)initialSettingCount / maximumSettingCount * SettingsScoreRatio : 0;
    }

    public void Dispose()
    {
        _subscriptions.ForEach(_messageHub.Unsubscribe);
        _subscriptions.Clear();
    }

    private void Init()
    {
        _browserViewModels.AddRange(_browserManagementService.GetAllBrowsers());

        foreach (var browserViewModel in _browserViewModels)
        {
            _scores.Add(browserViewModel.BrowserType, browserViewModel.Score = CalculateScore(browserViewModel));
        }

        UpdateReminderNotificationDates(null);
        _overallScore = CalculateScore(null);
    }

    private void UpdateScore(BrowserType? browserType)
    {
        // A null type comes from extension or recommendation changes, which affect every browser.
        var relevantBrowserViewModels = _browserViewModels.Where(x => !browserType.HasValue || x.BrowserType == browserType.Value).ToList();

        // An unknown type changes nothing and publishes no event.
        if (relevantBrowserViewModels.Count == 0)
        {
            return;
        }

        foreach (var bvm in relevantBrowserViewModels)
        {
            _scores[bvm.BrowserType] = bvm.Score = CalculateScore(bvm);
        }

        UpdateReminderNotificationDates(browserType);
        _overallScore = CalculateScore(null);
        _messageHub.PublishOnUIThread(new ScoreUpdatedEvent());
    }

    /// <summary>
    /// Returns -1 for an uninstalled browser. Null means the overall score over installed browsers
    /// only.
    /// </summary>
    private int CalculateScore(BrowserViewModel browserViewModel)
    {
        if (browserViewModel != null && !browserViewModel.IsInstalled)
        {
            return -1;
        }

        var bvms = browserViewModel != null ? new List<BrowserViewModel> { browserViewModel } : _browserViewModels.Where(x => x.IsInstalled).ToList();

        // The cast truncates. Example: 30 + 19.9 + 10 + 0 = 59.9, which gives 59.
        return (int)(CalculateSettingsScore(bvms) + CalculateCleaningScore(bvms) + CalculateStealthBrowserScore(bvms) + CalculateBackupScore(bvms));
    }

    private void UpdateReminderNotificationDates(BrowserType? browserType)
    {
        // Runs on a thread-pool thread. Settings are saved even when no date changed.
        Task.Run(() =>
        {
            var showNotification = false;

            foreach (var keyValuePair in _scores.Where(x => !browserType.HasValue || x.Key == browserType.Value).ToList())
            {
                // Every entry is updated, not just until the first true.
                showNotification |= UpdateBrowserTypeReminderDate(keyValuePair.Key, keyValuePair.Value);
            }

            _appSettings.Save();

            if (showNotification)
            {
                _guardService.ShowNotificationIfRequired();
            }
        });
    }

    /// <summary>
    /// Returns true only when a new date is added. An existing date is kept, so the reminder age
    /// keeps counting. A score of -1 or at least the threshold clears the date.
    /// </summary>
    private bool UpdateBrowserTypeReminderDate(BrowserType browserType, int value)
    {
        if (value > -1 && value < _scoreThreshold)
        {
            return _appSettings.ScoreReminderDates.TryAdd(browserType, DateTime.Now);
        }

        _appSettings.ScoreReminderDates.Remove(browserType);
        return false;
    }
}
