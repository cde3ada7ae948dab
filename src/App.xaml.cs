using System.Windows;

namespace WhatChanged
{
    public partial class App : Application
    {
    }
}
