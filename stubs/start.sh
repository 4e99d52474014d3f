#!/bin/bash
# Stand-in for the hardware: builds the modem-line library stubs/pty_modem.so, links two
# pseudo-terminals with socat (the program's end /dev/ttyUSB9, which Mono lists; the controller's
# end /tmp/virtual-esc/esc) and starts the virtual controller (stubs/VirtualEsc) on its end, both
# in the background. Run as root. Arguments go to the controller, e.g. --motor 133 --erase fail.
set -e
cd "$(dirname "$0")"
mkdir -p /tmp/virtual-esc
# Ends the pair and controller that an earlier run of this script started.
for pid_file in /tmp/virtual-esc/esc.pid /tmp/virtual-esc/socat.pid; do
    [ -f $pid_file ] && kill $(cat $pid_file) 2>/dev/null || true
done
gcc -shared -fPIC -o pty_modem.so pty_modem.c -ldl
dotnet build -v q -nologo VirtualEsc/VirtualEsc.csproj > /dev/null
rm -f /tmp/virtual-esc/esc
socat pty,raw,echo=0,link=/dev/ttyUSB9 pty,raw,echo=0,link=/tmp/virtual-esc/esc &
echo $! > /tmp/virtual-esc/socat.pid
while [ ! -e /tmp/virtual-esc/esc ]; do sleep 0.1; done
LD_PRELOAD=$PWD/pty_modem.so mono VirtualEsc/bin/Debug/net48/VirtualEsc.exe "$@" &
echo $! > /tmp/virtual-esc/esc.pid
