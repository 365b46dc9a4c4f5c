#!/bin/sh
# Builds the mouse stand-in (see mouse.c) into the directory given, beside the assemblies that
# load it: libmouse.so (the device) and libhid.so, libkernel32.so, libsetupapi.so, which Mono
# loads for hid.dll, kernel32.dll and setupapi.dll.
set -e
src=$(dirname "$0")
out=${1:-.}
cc=${CC:-cc}
mkdir -p "$out"
$cc -O2 -Wall -fPIC -shared -o "$out/libmouse.so" "$src/mouse.c" -lpthread
for name in hid kernel32 setupapi
do
    $cc -O2 -Wall -fPIC -shared -o "$out/lib$name.so" "$src/$name.c" -L"$out" -lmouse -Wl,-rpath,'$ORIGIN'
done
