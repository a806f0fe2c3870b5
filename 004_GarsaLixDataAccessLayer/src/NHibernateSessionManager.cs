/*
 * Builds one NHibernate session factory on construction, defaulting its connection to an HH.db3
 * file under the user's local application data folder, opens new sessions from it, and closes it
 * on Dispose or finalization.
 */
using System;
using NHibernate;
using NHibernate.Cfg;
using GarsaLix.DataTransfer;

namespace GarsaLix.DataAccessLayer
{
    public class NHibernateSessionManager : IDisposable
    {
        ISessionFactory _sessionFactory;
        public NHibernateSessionManager()
        {
            _sessionFactory = GetSessionFactory();
        }
        ~NHibernateSessionManager()
        {
            Dispose();
        }

        /// <summary>
        /// Each call opens a new session that this class does not track, so the caller must close
        /// it.
        /// </summary>
        public ISession GetSession()
        {
            return _sessionFactory.OpenSession();
        }

        private ISessionFactory GetSessionFactory()
        {
            Configuration cfg = new Configuration();
            if (!cfg.Properties.ContainsKey("connection.connection_string"))
            {
                string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)
                                 + @"\GarsaLix\GarsaLix Calculator\";
                // Gives "Data Source=<LocalApplicationData>\GarsaLix\GarsaLix
                // Calculator\HH.db3;Version=3".
                cfg.SetProperty("connection.connection_string", "Data Source=" + strPath + "HH.db3;Version=3");
            }

            // Mappings are read from the assembly that contains Hand.
            return cfg.Configure().AddAssembly(typeof(Hand).Assembly).BuildSessionFactory();
        }

        public void Dispose()
        {
            if (_sessionFactory != null)
            {
                _sessionFactory.Close();
            }
            // This stops the finalizer from running Dispose again after an explicit call.
            GC.SuppressFinalize(this);
        }
    }
}
