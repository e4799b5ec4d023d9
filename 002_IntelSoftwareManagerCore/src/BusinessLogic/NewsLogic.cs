using Intel.SoftwareManager.Core.Data;

using Intel.SoftwareManager.Core.LocalStore;


namespace Intel.SoftwareManager.Core.BusinessLogic
{
    public class NewsLogic
    {
        /// <summary>
        /// Returns early when the state is unchanged, so the local store is not saved again. The
        /// in-memory flag is always updated, but it is persisted only when a stored row exists for
        /// this provider and news id.
        /// </summary>
        public static void SetReadStatus(Data.NewsMsg newsMsg, bool isReaded)
        {
            if (newsMsg.IsReaded == isReaded)
                return;

            newsMsg.IsReaded = isReaded;

            DataSetLocalStore.ProductNewsRow row = LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.FindBydata_providernews_id(newsMsg.DataProviderName, newsMsg.Id);
            if (row != null)
            {
                row.is_read = newsMsg.IsReaded;

                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }

        /// <summary>
        /// Counts the news not yet read, leaving out removed ones.
        /// </summary>
        public static int GetUnreadNewsCount()
        {
            int unreadNewsCount = 0;
            foreach (NewsMsg newsMsg in DataManager.DefaultDataManager.ListNewsMsg)
            {
                if (!newsMsg.IsReaded && !newsMsg.IsRemoved)
                    unreadNewsCount++;
            }

            return unreadNewsCount;
        }

        /// <summary>
        /// Counts the news that were not in the local store before this refresh.
        /// </summary>
        public static int GetNewNewsCount()
        {
            int newNewsCount = 0;
            foreach (NewsMsg newsMsg in DataManager.DefaultDataManager.ListNewsMsg)
            {
                if (newsMsg.IsNew)
                    newNewsCount++;
            }

            return newNewsCount;
        }

        /// <summary>
        /// The refresh has already stored every news item, so the next load reads them as not
        /// new. The announced news are marked not new in memory too, so a later count of this same
        /// list does not announce them again.
        /// </summary>
        public static void SetShowDateToAllNewsForWhichWeShowPopupNotification()
        {
            foreach (NewsMsg newsMsg in DataManager.DefaultDataManager.ListNewsMsg)
            {
                newsMsg.IsNew = false;
            }
        }
    }
}
