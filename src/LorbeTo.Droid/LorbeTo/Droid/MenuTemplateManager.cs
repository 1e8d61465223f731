/*
 * Builds five menu binding templates once, in the static constructor, and exposes each through a
 * read-only property. Three templates are built by adding the result of Template() called on an
 * earlier template. The raw items template wraps the items template, the raw get-items template
 * wraps the get-items template, and the raw menu-items template wraps the raw get-items template.
 * This makes the build order inside the constructor required.
 */
namespace LorbeTo.Droid
{
    public static class MenuTemplateManager
    {
        private static readonly BindingTemplate ItemsBindingTemplate;
        private static readonly BindingTemplate ItemsBindingTemplateRaw;
        private static readonly BindingTemplate GetItemsBindingTemplate;
        private static readonly BindingTemplate GetItemsBindingTemplateRaw;
        private static readonly BindingTemplate MenuItemsBindingTemplateRaw;

        /// <summary>
        /// Each nested Template() call reads a property whose backing field is assigned a few lines
        /// earlier. Moving a block above the one it reads leaves that field null, so the call
        /// throws and the type fails to initialise.
        /// </summary>
        static MenuTemplateManager()
        {
            var template = new BindingTemplate();
            template.Binding("{SelectedItem.MenuItems, Optional=true, HasStablePath=false}");
            var child = new CommandBinding();
            child.TargetPath("{Command}");
            child.SourcePath("{Parameter}");
            child.Expression("FakeM $$this.SetMenuItem($context, $context.Name)");
            child.Expression((object)SearchMenuFactory.Instance);
            template.Add(child);
            ItemsBindingTemplate = template;

            var itemsRaw = new BindingTemplate();
            itemsRaw.Binding("{MenuItems, Optional=true, HasStablePath=false}");
            itemsRaw.Add(ItemsTemplate.Template());
            ItemsBindingTemplateRaw = itemsRaw;

            var getItems = new BindingTemplate();
            getItems.Binding("{$Rel(RecyclerView).DataContext.GetMenuItems($context)}");
            var optionsTemplate = new CommandBinding();
            optionsTemplate.Binding("{Name}");
            optionsTemplate.Mode("never");
            optionsTemplate.TargetPath("{Command}");
            optionsTemplate.SourcePath("{Parameter}");
            getItems.Add(optionsTemplate);
            GetItemsBindingTemplate = getItems;

            var getItemsRaw = new BindingTemplate();
            getItemsRaw.Binding("{GetMenuItems()}");
            getItemsRaw.Add(GetItems.Template());
            GetItemsBindingTemplateRaw = getItemsRaw;

            var menuItemsRaw = new BindingTemplate();
            menuItemsRaw.Binding("{MenuItems, Optional=true, HasStablePath=false}");
            menuItemsRaw.Add(GetItemsRaw.Template());
            MenuItemsBindingTemplateRaw = menuItemsRaw;
        }

        /// <summary>
        /// Every access returns the same instance built in the static constructor, so all callers
        /// share these templates.
        /// </summary>
        public static BindingTemplate ItemsTemplate => ItemsBindingTemplate;

        public static BindingTemplate ItemsTemplateRaw => ItemsBindingTemplateRaw;

        public static BindingTemplate GetItems => GetItemsBindingTemplate;

        public static BindingTemplate GetItemsRaw => GetItemsBindingTemplateRaw;

        public static BindingTemplate MenuItemsRaw => MenuItemsBindingTemplateRaw;
    }
}
