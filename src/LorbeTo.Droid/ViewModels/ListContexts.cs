public class GroupedListContext<TKey, TItem> : PageBase, IHasDisplayName
{
    public string Title { get; set; }

    string IHasDisplayName.DisplayName => this.Title;

    public bool HasItems { get; set; }

    public string NoDataMessage { get; set; }
}

public class ListContext : PageBase { }

public class ListWithHeaderContext : PageBase { }

public class PrimaryActionContext : PageBase { }

public class InputFieldContext : PageBase { }

public class SearchFieldContext : PageBase
{
    public string SearchText { get; set; }
}
