/*
 * A static image service that forwards each call to ProviderManager.Factory.Image with the
 * caller's provider. The two read methods also attach each image's ImageType, found by matching
 * typeid against the list from ImageType.Get.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using BeldeRia.Data;
using System;


namespace BeldeRia.Service
{
    public static class Image
    {
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.Image.Count(provider);
        }

        public static int Count(IDbProvider provider,int typeid)
        {
            return ProviderManager.Factory.Image.CountFromTypeID(provider, typeid);
        }

        public static lb_image Get(IDbProvider provider,int id)
        {
            var image=ProviderManager.Factory.Image.Get(provider, id);
            // Single throws unless exactly one type has this typeid, so an image whose type is
            // missing or duplicated cannot be returned.
            image.ImageType = ImageType.Get(provider).Single(it => it.id == image.typeid);

            return image;
        }

        public static IList<lb_image> GetFromTypeID(IDbProvider provider,int typeid)
        {
            IList<lb_image> im = ProviderManager.Factory.Image.GetFromTypeID(provider, typeid);
            // ImageType.Get is called again for every image and the same Single rule applies, so
            // one bad typeid fails the whole call.
            foreach (lb_image image in im)
            {
                image.ImageType = ImageType.Get(provider).Single(it => it.id == image.typeid);                
            }
            return im;
        }
        
        public static void Update(IDbProvider provider,lb_image image)
        {
            ProviderManager.Factory.Image.Update(provider, image);
        }

        public static void Insert(IDbProvider provider, lb_image image)
        {
            ProviderManager.Factory.Image.Insert(provider, image);
        }

        public static void Delete(IDbProvider provider,int id)
        {
            ProviderManager.Factory.Image.Delete(provider, id);
        }

        public static void DeleteFromTypeID(IDbProvider provider, int typeid)
        {
            ProviderManager.Factory.Image.DeleteFromTypeID(provider, typeid);
        }
    }
}
