#!/bin/sh
# Rebuilds res/helps/en/scanhelp.chm from the HTML help source in en/ with chmcmd
# (Debian package fp-utils-3.2.2). chmcmd 3.2.2 writes each context-map entry as
# "<absolute project folder>/<page>", so it runs in a chroot whose root holds the
# project: the entries then read "/<page>", the pages' names inside the CHM.
# Needs root (or unprivileged user namespaces for "unshare -r").
set -e
here=$(cd "$(dirname "$0")" && pwd)
chmcmd=$(readlink -f "$(command -v chmcmd)")
root=$(mktemp -d)
trap 'rm -rf "$root"' EXIT
cp "$here"/en/* "$root"/
cp "$chmcmd" "$root"/chmcmd
# its libraries, and libpthread, which it loads at run time
for lib in $(ldd "$chmcmd" | grep -o '/[^ ]*'); do
    mkdir -p "$root$(dirname "$lib")"
    cp "$lib" "$root$lib"
    [ ! -e "$(dirname "$lib")/libpthread.so.0" ] || cp "$(dirname "$lib")/libpthread.so.0" "$root$(dirname "$lib")/"
done
if [ "$(id -u)" = 0 ]; then chroot "$root" /chmcmd scanhelp.hhp; else unshare -r chroot "$root" /chmcmd scanhelp.hhp; fi
mkdir -p "$here"/../res/helps/en
cp "$root"/scanhelp.chm "$here"/../res/helps/en/scanhelp.chm
