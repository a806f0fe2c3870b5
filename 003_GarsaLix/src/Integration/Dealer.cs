/*
 * Declares the contract for a dealer: a title and a sequence of message strings supplied by each
 * subclass.
 */
using System;
using System.Collections.Generic;
using GarsaLix.Linq;
using GarsaLix.Collections;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace GarsaLix.Integration
{
    public abstract class Dealer
    {
        public abstract String Title { get; }
        public abstract IEnumerable<String> GetMessages();
    }
}
