/*
 * Keeps an ordered list of AssetItem entries for a carousel and lets callers add, insert, remove,
 * clear and read them.
 */
using System.Collections.Generic;
using TaldeVex.Core.Tools;

namespace TaldeVex.Domain.Model
{
    public class Carousel
	{
		// FIELDS
        
        private readonly List<AssetItem> carouselItems = new List<AssetItem>();


		// CONSTRUCTORS

        public Carousel ()
        {

        }
                
        
        public void Clear()
        {
            carouselItems.Clear();
        }


		// METHODS

        public List<AssetItem> GetCarouselItemsList ()
        {
            // Returns the live list, not a copy, so changes made through it skip the null check in
            // Add.
            return carouselItems;
        }
        
        public AssetItem[] GetCarouselItemsArray ()
        {
            // Returns a copy; later changes to the carousel do not show in it.
            return carouselItems.ToArray();
        }

        public void Add (AssetItem carouselItem)
        {
            // Nulls are dropped here, but Insert accepts them.
            if (carouselItem != null)
            {
                carouselItems.Add(carouselItem);
            }
        }

        public void Insert (int index, AssetItem carouselItem)
        {
            // The index must lie between 0 and Count, or List throws ArgumentOutOfRangeException.
            carouselItems.Insert(index, carouselItem);
        }

        public bool Remove (AssetItem carouselItem)
        {
            return carouselItems.Remove(carouselItem);
        }

        public void RemoveAt (int index)
        {
            carouselItems.RemoveAt(index);
        }
    }
}
