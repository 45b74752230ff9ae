#!/usr/bin/env bash
# Installs the 32-bit host when it is missing (Debian's i386 Mono runtime unpacked into $HOST32),
# builds stubs/ and the C# projects, then runs the tests (./run.sh test) or Program itself with
# standard input passed on (./run.sh start). Everything but the tests' and Program's own output
# goes to standard error.
set -euo pipefail
cd "$(dirname "$0")"
HOST32=${HOST32:-/opt/mono32}
packages="mono-devel gcc-multilib libc6:i386 zlib1g:i386 libgssapi-krb5-2:i386 libvorbisfile3:i386"

{
    if ! dpkg -s $packages > /dev/null 2>&1; then
        dpkg --add-architecture i386
        apt-get update
        apt-get install -y $packages
    fi
    if [ ! -x "$HOST32/usr/bin/mono-sgen" ]; then
        debs=$(mktemp -d)
        chmod 777 "$debs"
        (cd "$debs" && apt-get download mono-runtime-sgen:i386 mono-runtime-common:i386)
        for f in "$debs"/*.deb; do dpkg-deb -x "$f" "$HOST32"; done
        sed "s|\$mono_libdir|$HOST32/usr/lib|g" /etc/mono/config > "$HOST32/config"
    fi
    mkdir -p build
    gcc -m32 -shared -fPIC -O2 -Wall -o build/libstubs.so stubs/*.c
} >&2

export MONO_CONFIG="$HOST32/config" LD_LIBRARY_PATH="$HOST32/usr/lib:$PWD/build"
case "${1:-test}" in
test)
    dotnet build tests/Program.Tests.csproj -c Release -nologo -v q >&2
    exec "$HOST32/usr/bin/mono-sgen" "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/bin/Release/net48/Program.Tests.dll -noshadow
    ;;
start)
    dotnet build src/Program.csproj -c Release -nologo -v q >&2
    exec "$HOST32/usr/bin/mono-sgen" src/bin/Release/net48/Program.exe
    ;;
*)
    echo "usage: ./run.sh [test|start]" >&2
    exit 2
    ;;
esac
