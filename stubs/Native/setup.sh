#!/usr/bin/env bash
# What the program expects of Windows, provided here (run as root by .ci/run and run.sh; quiet, and quick
# once done): GDI+ for System.Drawing (Debian's libgdiplus), and the open-file dialog's stand-in
# comdlg32.c built as Comdlg32.dll.so, which the Player's build copies beside the program.
set -euo pipefail
cd "$(dirname "$0")"
dpkg -s libgdiplus >/dev/null 2>&1 || { apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq libgdiplus; } >/dev/null
[ Comdlg32.dll.so -nt comdlg32.c ] || gcc -shared -fPIC -O2 -Wall -o Comdlg32.dll.so comdlg32.c
