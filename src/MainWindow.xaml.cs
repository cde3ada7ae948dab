/*
 * Counts file-system events on every drive and shows the most frequently hit paths, or the folder
 * and file names inside them, in a sorted list. The constructor requests a watch for each drive
 * root, and added and touched events both go to one handler. That handler bumps a per-path count
 * and then per-name counts, each kept in a concurrent dictionary under a lock. New entries are
 * also posted to an observable collection on the UI thread. The radio buttons bind the list box to
 * one collection through a live-sorted view, and closing the window stops and disposes the
 * watcher.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Threading;
using myoddweb.directorywatcher;
using myoddweb.directorywatcher.interfaces;

namespace WhatChanged
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private ObservableConcurrentDictionary<string, Drink> PathCounts { get { return pathCounts; } }
        private ObservableConcurrentDictionary<string, Drink> WordCounts { get { return wordCounts; } }
        /// <summary>
        /// The list box binds to these collections, not to the dictionaries. Each holds the same
        /// Drink objects as its dictionary, so a count bump changes the listed item without adding
        /// it again.
        /// </summary>
        private ObservableCollection<Drink> pathList = new ObservableCollection<Drink>();
        private ObservableCollection<Drink> wordList = new ObservableCollection<Drink>();

        private ObservableConcurrentDictionary<string, Drink> pathCounts = new ObservableConcurrentDictionary<string, Drink>();
        private ObservableConcurrentDictionary<string, Drink> wordCounts = new ObservableConcurrentDictionary<string, Drink>();

        public ObservableCollection<Drink> PathList { get => pathList; 
            set {
                pathList = value;
            }
        }
        public ObservableCollection<Drink> WordList { get => wordList; 
            set {
                wordList = value;
            }
        }

        private Watcher watch = new Watcher ();
    
    public MainWindow()
        {
            InitializeComponent();
            FullPathOpt.IsChecked = true;
            // RunWatcherAsync contains no await, so all its work runs synchronously before the
            // constructor returns.
            RunWatcherAsync().ConfigureAwait(false);
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private async System.Threading.Tasks.Task RunWatcherAsync()
        {
            //  watch every drive
            var drives = System.IO.DriveInfo.GetDrives();

            foreach (var drive in drives)
            {

                watch.Add(
                    new Request(drive.Name, true)
                );
            }

            this.watch.OnAddedAsync += Watcher_OnAddedAsync;
            // Touched events reuse the added handler, so a modified file is counted the same way
            // as a created one.
            this.watch.OnTouchedAsync += Watcher_OnAddedAsync;
            
            watch.Start();
        }

        private System.Threading.Tasks.Task Watcher_OnAddedAsync(IFileSystemEvent e, CancellationToken token)
        {
            // The lookup, the add and the count are done under one lock, so two events for the same
            // new path can't both add it, and no count is lost.
            lock (PathCounts)
            {
                if (PathCounts.TryGetValue(e.FullName, out var existing))
                {
                    existing.Popularity++;
                }
                else
                {
                    Drink d = new Drink(e.FullName, 1);
                    PathCounts.Add(e.FullName, d);

                    // The add is posted to the dispatcher because the collection belongs to the UI
                    // thread. It runs later, so the list can briefly lag the dictionary.
                    Dispatcher.BeginInvoke(new Action(() => { PathList.Add(d); }));

                }
            }
            // now split into words as well 
            SplitIntoWords(e.FullName);

            return System.Threading.Tasks.Task.CompletedTask;
            }
        /// <summary>
        /// For "C:\a\b\c.txt" the parts are "C:", "a", "b" and "c.txt", and only "b" and "c.txt"
        /// are counted. A path with two or fewer parts adds nothing.
        /// </summary>
        private void SplitIntoWords(string s)
        {
            string[] words = s.Split(new char[] { '\\' });

            // skip the drive and the top level folder
            if (words.Length <= 2)
                return;

            for (int i = 2; i < words.Length; i++)
            {
                string word = words[i];
                lock (WordCounts)
                {
                    if (WordCounts.TryGetValue(word, out var existing))
                    {
                        existing.Popularity++;
                    }
                    else
                    {
                        Drink d = new Drink(word, 1);
                        WordCounts.Add(word, d);
                        Dispatcher.BeginInvoke(new Action(() => { WordList.Add(d); }));
                   }
                }
        }
    }
            /// <summary>
            /// Stops event delivery and releases the watcher when the window closes.
            /// </summary>
            private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
            {
                watch.Stop();
                watch.Dispose();
            }

        /// <summary>
        /// Clears the binding, then rebinds the list box to the collection chosen by the sender's
        /// name. It gives that collection's default view the comparer and turns on live sorting on
        /// Popularity.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            LB.DataContext = null;
            if (((RadioButton)sender).Name == "FullPathOpt")
            {
                ListCollectionView cvs = (ListCollectionView)CollectionViewSource.GetDefaultView(PathList);
                cvs.CustomSort = new NewComparer();
                LB.DataContext = PathList;
                cvs.LiveSortingProperties.Add("Popularity");
                cvs.IsLiveSorting = true;
            }
            else
            {
                ListCollectionView cvs = (ListCollectionView)CollectionViewSource.GetDefaultView(WordList);
                cvs.CustomSort = new NewComparer();
                LB.DataContext = WordList;
                cvs.LiveSortingProperties.Add("Popularity");
                cvs.IsLiveSorting = true;
            }
        }
    }
    /// <summary>
    /// Sorts Drink items by Popularity descending and breaks ties by Name ascending. For example,
    /// counts 5 and 2 return -1, so the item with 5 comes first, and two items with count 3 are
    /// ordered by Name.CompareTo.
    /// </summary>
    public class NewComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            Drink item1 = (Drink)x;
            Drink item2 = (Drink)y;

            if (item1.Popularity < item2.Popularity)
                return 1;

            if (item1.Popularity > item2.Popularity)
                return -1;

            else
                return item1.Name.CompareTo(item2.Name);
        }
    }
}
