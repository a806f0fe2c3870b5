/*
 * Persists and loads poker data through NHibernate, opening a new session and transaction from the
 * session manager for every call and disposing both before returning. Generic Update, Delete and
 * GetById work on any mapped entity. GetPlayerHands queries one player's hand rows for a site and
 * limit type. SaveHandAggregate writes a whole hand, with its tourney and player rows, as one
 * unit. No session outlives a method, so returned entities are detached from any session.
 */
using System;
using System.Collections.Generic;
using GarsaLix.DataTransfer;
using NHibernate;
using NHibernate.Criterion;

namespace GarsaLix.DataAccessLayer
{
    public class NHibernateDataProvider
    {
        /// <summary>
        /// Each provider builds its own session manager, and every method draws its sessions from
        /// it.
        /// </summary>
        private NHibernateSessionManager _sessionManager;

        public NHibernateDataProvider()
        {
            _sessionManager = new NHibernateSessionManager();
        }

        public void Update<TEntity>(TEntity row)
        {
            using (ISession session = _sessionManager.GetSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    session.Update(row);
                    // Commit flushes the update to the database; an exception before it leaves the
                    // transaction uncommitted when the using block disposes it.
                    transaction.Commit();
                }

            }
        }
        public void Delete<TEntity>(TEntity row)
        {
            using (ISession session = _sessionManager.GetSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    session.Delete(row);
                    transaction.Commit();
                }
            }
        }

        public TEntity GetById<TKey, TEntity>(TKey id)
        {
            using (ISession session = _sessionManager.GetSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    // Get returns null when no row has this id, and TKey must match the mapped
                    // identifier type.
                    TEntity player = session.Get<TEntity>(id);
                    transaction.Commit();
                    return player;
                }
            }
        }
        

        public IList<Player> GetPlayerHands(String playerid, int siteid, int limitType)
        {
            using (ISession session = _sessionManager.GetSession())
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    // Inner-joins each Player to its Hand and filters on the site and player parts
                    // of the Player's composite Id plus the hand's limit type, so players with no
                    // matching hand are left out.
                    IList<Player> list = session.CreateCriteria(typeof(Player), "p")
                        .CreateCriteria("Hand", "h", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .Add(Restrictions.Eq("p.Id.Siteid", siteid))
                        .Add(Restrictions.Eq("p.Id.Playerid", playerid))
                        .Add(Restrictions.Eq("h.Limittype", limitType))
                        .List<Player>();

                   return list;
                }
            }
        }


        public void SaveHandAggregate(HandAggregate handAggregate)
        {
            // A hand with one player or none is skipped and nothing is written.
            if (handAggregate.PlayersHand.Values.Count > 1)
            {
                using (ISession session = _sessionManager.GetSession())
                {
                    using (ITransaction transaction = session.BeginTransaction())
                    {
                        if (handAggregate.Tourney != null)
                        {
                            // The tourney is looked up by Id first so that a tourney shared by
                            // several hands is inserted only once.
                            Tourney tourney = session.Get<Tourney>(handAggregate.Tourney.Id);
                            if (tourney == null)
                            {
                                session.Save(handAggregate.Tourney);
                            }

                        }

                        // The hand and then each player row are saved in the same transaction, so
                        // they commit together.
                        session.Save(handAggregate.Hand);

                        foreach (Player p in handAggregate.PlayersHand.Values)
                        {
                            session.Save(p);
                        }

                        transaction.Commit();
                    }
                }
            }
        }
    }
}
