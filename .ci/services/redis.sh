#!/usr/bin/env bash
# The unit's Redis server (Redis mode: current configuration keys, the notices ExtFileContent,
# newconfig, readconfig, configsaved and recycle): Debian's redis-server on 127.0.0.1 at the
# port the program uses for a unit's Redis (setting RedisServerPort, 6379 when absent), without
# persistence. Idempotent; run as root.
set -euo pipefail

if ! command -v redis-server >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq
    apt-get install -y -qq redis-server >/dev/null
fi

conf=/etc/redis/redis-tsi.conf
mkdir -p /etc/redis /var/lib/redis-tsi
cat > "$conf" <<CONF
bind 127.0.0.1
port 6379
protected-mode yes
daemonize yes
pidfile /run/redis-tsi.pid
logfile /var/log/redis-tsi.log
dir /var/lib/redis-tsi
save ""
appendonly no
CONF

if ! (exec 3<>/dev/tcp/127.0.0.1/6379) 2>/dev/null; then
    redis-server "$conf"
    for _ in $(seq 1 20); do
        (exec 3<>/dev/tcp/127.0.0.1/6379) 2>/dev/null && break
        sleep 0.25
    done
fi
echo "redis: redis-server on 127.0.0.1:6379"
