#!/usr/bin/env bash
# The one test command: builds everything, starts the example site for the tests that need it, runs
# all tests under Mono with the xunit console runner, and stops the site after.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
export PORT=${PORT:-8089} FASTCGI_PORT=${FASTCGI_PORT:-9089}

dotnet build "$top/tests/Jalnorel.UI.Framework.Tests/Jalnorel.UI.Framework.Tests.csproj" -nologo -v q
trap 'bash "$top/example/stop.sh"' EXIT
bash "$top/example/start.sh"

cd "$top/tests/Jalnorel.UI.Framework.Tests/bin/Debug/net48"
SITE_URL="http://127.0.0.1:$PORT" timeout 1200 mono xunit.console.exe Jalnorel.UI.Framework.Tests.dll -noappdomain -parallel none
