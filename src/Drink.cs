using System.ComponentModel;

namespace WhatChanged
{
    /// <summary>
    /// A name shown in the list and how often it changed; tells the list when the count changes.
    /// </summary>
    public class Drink : INotifyPropertyChanged
    {
        private int popularity;

        public Drink(string name, int popularity)
        {
            Name = name;
            this.popularity = popularity;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        public int Popularity
        {
            get { return popularity; }
            set
            {
                if (popularity == value)
                    return;
                popularity = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Popularity)));
            }
        }
    }
}
