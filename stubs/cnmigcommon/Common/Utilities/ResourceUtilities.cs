// Stand-in for the host's WPF resource and thumbnail layout helpers.
using System;
using System.Windows;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// Loads and merges resource dictionaries.
    /// </summary>
    public static class ResourceUtilities
    {
        /// <summary>
        /// One dictionary that merges the dictionaries at the given URIs.
        /// </summary>
        public static ResourceDictionary GetResourceDictionary(params Uri[] uris)
        {
            ResourceDictionary dictionary = new ResourceDictionary();
            foreach (Uri uri in uris)
            {
                dictionary.MergedDictionaries.Add(new ResourceDictionary { Source = uri });
            }
            return dictionary;
        }

        /// <summary>
        /// Merges a dictionary into another.
        /// </summary>
        public static void MergedResourceDictionary(ResourceDictionary target, ResourceDictionary dictionary)
        {
            target.MergedDictionaries.Add(dictionary);
        }

        /// <summary>
        /// Merges dictionaries into another.
        /// </summary>
        public static void MergedResourceDictionary(ResourceDictionary target, ResourceDictionary[] dictionaries)
        {
            foreach (ResourceDictionary dictionary in dictionaries)
            {
                MergedResourceDictionary(target, dictionary);
            }
        }

        /// <summary>
        /// Takes merged dictionaries out again.
        /// </summary>
        public static void RemoveMergedResourceDictionary(ResourceDictionary target, ResourceDictionary[] dictionaries)
        {
            foreach (ResourceDictionary dictionary in dictionaries)
            {
                RemoveMergedResourceDictionary(target, dictionary);
            }
        }

        /// <summary>
        /// A resource of the application; null when it is missing or of another type.
        /// </summary>
        public static T TryFindResource<T>(object key) where T : class
        {
            return Application.Current == null ? null : Application.Current.TryFindResource(key) as T;
        }

        /// <summary>
        /// A resource seen from an element; null when it is missing or of another type.
        /// </summary>
        public static T TryFindResource<T>(FrameworkElement element, object key) where T : class
        {
            return element == null ? TryFindResource<T>(key) : element.TryFindResource(key) as T;
        }

        /// <summary>
        /// Takes a merged dictionary out again.
        /// </summary>
        public static void RemoveMergedResourceDictionary(ResourceDictionary target, ResourceDictionary dictionary)
        {
            target.MergedDictionaries.Remove(dictionary);
        }
    }

    /// <summary>
    /// Layout arithmetic of thumbnails: an image area with a padding around it.
    /// </summary>
    public static class ThumbnailUtilities
    {
        /// <summary>
        /// The padding around a thumbnail image.
        /// </summary>
        private const double Padding = 4;

        /// <summary>
        /// The gap above a thumbnail's name box.
        /// </summary>
        public const double ThumbnailEditBoxMargin = 2;

        /// <summary>
        /// The height of a thumbnail's name box.
        /// </summary>
        public const double ThumbnailEditBoxHeight = 20;

        /// <summary>
        /// The image side of a thumbnail side.
        /// </summary>
        public static double GetThumbnailImageAreaSideFromThumbnailAreaSide(double side)
        {
            return Math.Max(0, side - (2 * Padding));
        }

        /// <summary>
        /// The thumbnail side of an image side.
        /// </summary>
        public static double GetThumbnailAreaSideFromThumbnailImageAreaSide(double side)
        {
            return side + (2 * Padding);
        }

        /// <summary>
        /// The gap right of a thumbnail.
        /// </summary>
        public static double CalculateThumbnailRightMargin(double imageSide)
        {
            return Math.Max(Padding, imageSide / 12);
        }

        /// <summary>
        /// The gap below a thumbnail.
        /// </summary>
        public static double CalculateThumbnailBottomMargin(double imageSide)
        {
            return Math.Max(Padding, imageSide / 12);
        }
    }
}
