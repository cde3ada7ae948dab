// Stand-in for the myoddweb.directorywatcher package, which no registry here serves. It holds only
// the members that WhatChanged calls, written from those calls, and watches with FileSystemWatcher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using myoddweb.directorywatcher.interfaces;

namespace myoddweb.directorywatcher.interfaces
{
    /// <summary>
    /// A file or folder that was added or touched.
    /// </summary>
    public interface IFileSystemEvent
    {
        string FullName { get; }
    }
}

namespace myoddweb.directorywatcher
{
    /// <summary>
    /// A folder to watch, with or without its subfolders.
    /// </summary>
    public class Request
    {
        public Request(string path, bool recursive)
        {
            Path = path;
            Recursive = recursive;
        }

        public string Path { get; }

        public bool Recursive { get; }
    }

    /// <summary>
    /// Watches the folders of the requests added, from Start until Stop.
    /// </summary>
    public class Watcher : IDisposable
    {
        private readonly List<Request> requests = new List<Request>();
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
        private readonly CancellationTokenSource stopped = new CancellationTokenSource();

        public event Func<IFileSystemEvent, CancellationToken, Task> OnAddedAsync;

        public event Func<IFileSystemEvent, CancellationToken, Task> OnTouchedAsync;

        public void Add(Request request)
        {
            requests.Add(request);
        }

        public void Start()
        {
            foreach (var request in requests)
            {
                // A drive that isn't ready has no folder; the other requests are still watched.
                if (!Directory.Exists(request.Path))
                    continue;
                var watcher = new FileSystemWatcher(request.Path) { IncludeSubdirectories = request.Recursive };
                watcher.Created += (sender, e) => Raise(OnAddedAsync, e.FullPath);
                watcher.Changed += (sender, e) => Raise(OnTouchedAsync, e.FullPath);
                watcher.EnableRaisingEvents = true;
                watchers.Add(watcher);
            }
        }

        public void Stop()
        {
            stopped.Cancel();
            foreach (var watcher in watchers)
                watcher.EnableRaisingEvents = false;
        }

        public void Dispose()
        {
            foreach (var watcher in watchers)
                watcher.Dispose();
            watchers.Clear();
            stopped.Dispose();
        }

        private void Raise(Func<IFileSystemEvent, CancellationToken, Task> handler, string fullName)
        {
            if (handler == null || stopped.IsCancellationRequested)
                return;
            handler(new FileSystemEvent(fullName), stopped.Token).GetAwaiter().GetResult();
        }

        private class FileSystemEvent : IFileSystemEvent
        {
            public FileSystemEvent(string fullName)
            {
                FullName = fullName;
            }

            public string FullName { get; }
        }
    }
}
