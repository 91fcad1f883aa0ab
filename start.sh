#!/bin/sh
# Builds the app and starts it from inside its bundle, as the Mac launcher does, with the
# Photoshop stand-in on PATH. Commands for the MonoMac stand-in's event source come from
# standard input (see README.md).
set -e
root=$(cd "$(dirname "$0")" && pwd)
dotnet build "$root/001_MELVOLINAssistorLiteMac/MELVOLINAssistorLite.csproj" -nologo -v q >&2
if [ -z "$PHOTOSHOP_DOCUMENT" ]; then
	export PHOTOSHOP_DOCUMENT="${TMPDIR:-/tmp}/assistor-photoshop.json"
	[ -f "$PHOTOSHOP_DOCUMENT" ] || cp "$root/stubs/photoshop/example.json" "$PHOTOSHOP_DOCUMENT"
fi
export PATH="$root/stubs/photoshop:$PATH"
cd "$root/001_MELVOLINAssistorLiteMac/bin/MELVOLINAssistorLite.app/Contents/MacOS"
exec mono MELVOLINAssistorLite.exe "$@"
