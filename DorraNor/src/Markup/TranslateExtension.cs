/*
 * XAML markup extension that turns a resource key in Text into a one-way binding to the indexer of
 * the shared LocalizationResourceManager instance.
 */
using DorraNor.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Markup
{
    /*
    <Label Text="{markup:Translate resourceId}" />
    */
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            Binding binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            // For Text "Hello" the path is "[Hello]", an indexer lookup by that key.
            binding.Path = "[" + Text + "]";
            binding.Source = LocalizationResourceManager.Instance;
            return binding;
        }

        /// <summary>
        /// The non-generic interface call forwards to the typed overload.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
