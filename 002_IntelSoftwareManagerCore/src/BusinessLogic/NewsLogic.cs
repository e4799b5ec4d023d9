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
    }
}
