#!/bin/sh
# Builds the native stand-ins for winmm.dll and msacm32.dll (see winmm.c and
# msacm32.c) into stubs/native/lib/. Mono finds them when that folder is on
# LD_LIBRARY_PATH, e.g.
#   LD_LIBRARY_PATH=/path/to/stubs/native/lib mono AlbumDownloader.exe
# NAudio 1.10 imports "winmm.dll", "msacm32.dll" and "Msacm32.dll"; Mono drops
# the ".dll", adds "lib" and ".so" and matches case exactly, hence the names.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
out="$here/lib"
mkdir -p "$out"
CC=${CC:-gcc}
CFLAGS="-shared -fPIC -O2 -Wall -Wextra -std=c11"
$CC $CFLAGS -o "$out/libwinmm.so" "$here/winmm.c" -lpthread
$CC $CFLAGS -o "$out/libmsacm32.so" "$here/msacm32.c" -lpthread
ln -sf libmsacm32.so "$out/libMsacm32.so"
echo "built: $(cd "$out" && ls | tr '\n' ' ')"
